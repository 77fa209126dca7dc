using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The endless track: control point k stands at time k, 100 units after point k-1 and turned from
/// it by a seeded amount; times between points follow a Catmull-Rom spline.
/// </summary>
public class SplineManager : MonoBehaviour {
	
	// Largest turn, in degrees, from one stretch to the next.
	const float maxTurn = 30f;
	
	// points[i] is control point i-1: the first stretch needs one point behind it.
	List<Vector3> points = new List<Vector3>{new Vector3(0f, 0f, -100f), new Vector3(0f, 0f, 0f)};
	float heading;
	CityMapManager city;
	bool cityLooked;
	
	public Vector3 GetPositionAtTime(float t){
		// Before the track starts, the first stretch goes on straight.
		if(t < 0f)
			return Point(0) + (Point(1) - Point(0))*t;
		return Curve(t, false);
	}
	
	public Quaternion GetRotationAtTime(float t){
		return Quaternion.LookRotation(Curve(Mathf.Max(t, 0f), true), Vector3.up);
	}
	
	/// <summary>
	/// The position at t, or the direction of the track there when tangent is true.
	/// </summary>
	Vector3 Curve(float t, bool tangent){
		int k = (int)t;
		float u = t - k;
		Vector3 p0 = Point(k - 1), p1 = Point(k), p2 = Point(k + 1), p3 = Point(k + 2);
		Vector3 b = p2 - p0;
		Vector3 c = p0*2f - p1*5f + p2*4f - p3;
		Vector3 d = (p1 - p2)*3f + p3 - p0;
		if(tangent)
			return b + c*(2f*u) + d*(3f*u*u);
		return p1 + (b*u + c*(u*u) + d*(u*u*u))*0.5f;
	}
	
	/// <summary>
	/// Control point k, made with those before it when first asked.
	/// </summary>
	Vector3 Point(int k){
		while(points.Count < k + 2){
			int i = points.Count - 1;
			// Points 0 to 3 run straight along +z, so every run starts straight.
			if(i > 3)
				heading += PRandom.Range(i, -maxTurn, maxTurn)*Mathf.Deg2Rad;
			Vector3 last = points[i];
			Vector3 next = last + new Vector3(Mathf.Sin(heading), 0f, Mathf.Cos(heading))*100f;
			points.Add(next);
			
			if(!cityLooked){
				cityLooked = true;
				city = FindObjectOfType(typeof(CityMapManager)) as CityMapManager;
			}
			if(city != null)
				city.EnsureCityIsCreated(last, next);
		}
		return points[k + 1];
	}
}
