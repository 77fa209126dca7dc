/*
 * Scrolls the sky background's texture leftward by 10 texture widths per second; nothing else.
 */
using UnityEngine;

public class MenuManager2 : MonoBehaviour
{

	public Transform skyBg;
	private float tme = 0;
	void Start ()
	{
		
	}
	
	void Update ()
	{
		tme+=Time.deltaTime;
		skyBg.GetComponent<Renderer>().material.SetTextureOffset("_MainTex",new Vector2(-tme*10, 0));

	}
}
