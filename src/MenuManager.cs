/*
 * Animates the menu backdrop: eight stacked strips and a ring scroll their textures at fixed
 * rates, and a noise overlay is rescaled, mirrored and faded at random each frame. The noise base
 * scale is captured once in Start so each frame's jitter starts from it.
 */
using System;
using UnityEngine;

public class MenuManager : MonoBehaviour
{

	public Transform bgMenuTop1;
	public Transform bgMenuTop2;
	public Transform bgMenuTop3;
	public Transform bgMenuTop4;

	public Transform bgMenuBottom1;
	public Transform bgMenuBottom2;
	public Transform bgMenuBottom3;
	public Transform bgMenuBottom4;

	public Transform bgRing;

	public Transform bgNoise;
	private Vector3 bgNoiseScale;
	private float tme = 0;
	void Start ()
	{
		bgNoiseScale = bgNoise.localScale;	
	}
	
	void Update ()
	{
		tme+=Time.deltaTime;

		// Only bgMenuTop1 is checked; when it is assigned, all eight strips and the ring are used,
		// so they must be assigned together.
		if (bgMenuTop1 != null)
		{
			bgMenuTop1.GetComponent<Renderer>().material.SetTextureOffset("_MainTex",new Vector2(0, tme * 0.1f));
			bgMenuTop2.GetComponent<Renderer>().material.SetTextureOffset("_MainTex",new Vector2(0, tme * 0.15f));
			bgMenuTop3.GetComponent<Renderer>().material.SetTextureOffset("_MainTex",new Vector2(0, tme * 0.05f));
			bgMenuTop4.GetComponent<Renderer>().material.SetTextureOffset("_MainTex",new Vector2(0, tme * 0.2f));
			
			// Bottom strips scroll the opposite vertical way from the top ones, using the same
			// four speeds in reversed order.
			bgMenuBottom1.GetComponent<Renderer>().material.SetTextureOffset("_MainTex",new Vector2(0, -tme * 0.2f));
			bgMenuBottom2.GetComponent<Renderer>().material.SetTextureOffset("_MainTex",new Vector2(0, -tme * 0.05f));
			bgMenuBottom3.GetComponent<Renderer>().material.SetTextureOffset("_MainTex",new Vector2(0, -tme * 0.15f));
			bgMenuBottom4.GetComponent<Renderer>().material.SetTextureOffset("_MainTex",new Vector2(0, -tme * 0.1f));
			bgRing.GetComponent<Renderer>().material.SetTextureOffset("_MainTex",new Vector2(-tme * 0.3f, 0));
		}


		// Starting from the stored scale keeps the random factors from compounding: a base x of 2
		// times 1.25 gives 2.5, and a sign flip then makes it -2.5, mirroring the sprite.
		Vector3 scaleNow = bgNoiseScale;
		scaleNow.x *= UnityEngine.Random.Range(1, 1.5f);
		scaleNow.y *= UnityEngine.Random.Range(1, 1.5f);
		// The int overload of Random.Range excludes 2, so each axis flips with probability one
		// half.
		if (UnityEngine.Random.Range(0,2) == 0) scaleNow.x *= -1;
		if (UnityEngine.Random.Range(0,2) == 0) scaleNow.y *= -1;


		bgNoise.localScale = scaleNow;
		Color c = bgNoise.GetComponent<Renderer>().material.color;
		c.a = UnityEngine.Random.Range(0.3f, 1f);
		bgNoise.GetComponent<Renderer>().material.color = c;
		

	}
}
