/*
 * Each LateUpdate places this overlay 3 units in front of the main camera, facing along its view
 * with the camera's up, and jitters its starting scale by 1 to 1.5 and its alpha by 0.8 to 1.2.
 */
using UnityEngine;
using System;

public class OldEffect : MonoBehaviour
{
   
	Vector3 scale;
	float alpha;
	
	
	void Start()
	{
		scale = transform.localScale;
		alpha = GetComponent<Renderer>().material.color.a;
	}
	
	void LateUpdate()
	{
	
		Vector3 camPos = Camera.main.transform.position + Camera.main.transform.forward.normalized * 3;
		transform.position = camPos;
		transform.LookAt(transform.position - Camera.main.transform.rotation * Vector3.back, Camera.main.transform.rotation * Vector3.up);
		transform.localScale = scale * UnityEngine.Random.Range(1f,1.5f);
		Color color = GetComponent<Renderer>().material.color;
		
		color.a = alpha * UnityEngine.Random.Range(0.8f,1.2f);
		GetComponent<Renderer>().material.color = color;        
	}
}
