/*
 * Each frame puts this object at the spline point that lies distance ahead of the followed cube's
 * time, facing a point 0.1 earlier on the spline.
 */
using UnityEngine;


public class ParticlesController: MonoBehaviour
{
	public MainCubeController toFollow;
	public SplineManager spline;
	public float distance = 1;

	void Start()
    {
    }
	

    void Update()
    {
		//position
		
		float time = toFollow.tposition;
		Vector3 pp = spline.GetPositionAtTime(time + distance);
		transform.position = pp;
		transform.LookAt(spline.GetPositionAtTime(time + distance -0.1f));
    }
}
