using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Builds rail segments ahead of the cube along the spline and swaps the side rails at random
/// intervals.
/// </summary>
public class PathMakerController: MonoBehaviour
{
	public SplineManager spline;

	public MainCubeController mainCube;
	
	RailShaper[] shapers;
	
	public RailShaper sideLeft;
	public RailShaper sideRight;

	RailShaper sideLeftStart;
	RailShaper sideRightStart;
	
	public List<RailShaper> sideLeftUnused = new List<RailShaper>();
	public List<RailShaper> sideRightUnused = new List<RailShaper>();

	private float nextChangeLeft = 2f;
	private float nextChangeRight = 2f;
	
	public float createdSplineUpToTime = 0;

    void Start()
    {
		sideLeftStart = sideLeft;
		sideRightStart = sideRight;
        shapers = (RailShaper[])FindObjectsOfType(typeof(RailShaper));
		// All other shapers get segments too; the side rails are handled apart because they get
		// swapped.
		shapers = Array.FindAll(shapers, delegate(RailShaper t) {return t != sideLeft && t != sideRight;}); //here are all but main
		nextChangeLeft-= Time.deltaTime;
		

    }
    void Update()
    {
		nextChangeLeft-= Time.deltaTime;
		nextChangeRight-= Time.deltaTime;

		//CREATE!!! createdSplineUpToTime - if less than time, then Create(0.1f) 
		CreateUpToTime(mainCube.tposition + 1.5f);
		if (nextChangeLeft <=0) ChangeSideLeft();
		if (nextChangeRight <=0) ChangeSideRight();
		
    }

	void CreateUpToTime(float time)
	{
		while (createdSplineUpToTime < time)
		{
			// One segment per 0.01 of spline time, so 1.5 units ahead needs 150 segments.
			createdSplineUpToTime += 0.01f;
			Vector3 newposition = spline.GetPositionAtTime(createdSplineUpToTime);
			Quaternion newrotation = spline.GetRotationAtTime(createdSplineUpToTime);
			
			// Shapers read this transform when adding a segment, so it must move first.
			transform.position = newposition;
			transform.rotation = newrotation;

			foreach (RailShaper s in shapers)
			{
				s.AddSegment();
			}

			sideLeft.AddSegment();
			sideRight.AddSegment();
				
		}
	}
	void ChangeSideLeft()
	{
		// Seeds from the rail's end on the track so the interval of 0.5–2 s repeats for a given seed.
		nextChangeLeft = PRandom.Range((int)(createdSplineUpToTime * 100), 0.5f, 2f);
		GameObject newSideLeft;
		//current must not be destroyed unless is in our lists
		if (sideLeftUnused.Count > 10)
		{
			newSideLeft = sideLeftUnused[0].gameObject;
			newSideLeft.GetComponent<RailShaper>().Reset();
			sideLeftUnused.RemoveAt(0);
		}
		else 
		{
			newSideLeft = (GameObject)Instantiate(sideLeftStart.gameObject);
			newSideLeft.transform.parent = sideLeft.transform.parent;
		}

		//add last segment
		sideLeft.AddSegment(true);

		// The starting rail is used as the template for Instantiate, so it is never marked unused.
		if (sideLeft != sideLeftStart)
		{
			sideLeft.MarkUnused();
		}
		sideLeft = newSideLeft.GetComponent<RailShaper>();
		
		//set color
		sideLeft.SetRandomColor();
			
	}

	void ChangeSideRight()
	{
		nextChangeRight = PRandom.Range((int)(createdSplineUpToTime * 100), 0.5f, 2f);
		GameObject newSideRight;
		
		//current must not be destroyed unless is in our lists
		if (sideRightUnused.Count > 10)
		{
			newSideRight = sideRightUnused[0].gameObject;
			newSideRight.GetComponent<RailShaper>().Reset();
			sideRightUnused.RemoveAt(0);
		}
		else 
		{
			newSideRight = (GameObject)Instantiate(sideRightStart.gameObject);
			newSideRight.transform.parent = sideRight.transform.parent;
		}
		
		//add last segment
		sideRight.AddSegment(true);
		
		if (sideRight != sideRightStart)
		{
			sideRight.MarkUnused();
		}
		sideRight = newSideRight.GetComponent<RailShaper>();
			
		//set color
		sideRight.SetRandomColor();

	}
}
