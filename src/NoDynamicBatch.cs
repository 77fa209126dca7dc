/*
 * Touching Renderer.material gives this renderer its own material instance; the color itself stays
 * unchanged.
 */
using UnityEngine;

public class NoDynamicBatch : MonoBehaviour
{
	void Start ()
	{
		GetComponent<Renderer>().material.color = GetComponent<Renderer>().material.color;
	}
	
	void Update ()
	{
		
	}
}
