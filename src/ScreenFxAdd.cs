/*
 * Adds a flickering full-screen color through static FadeIn and FadeOut calls on a singleton that
 * is created on demand and kept across scenes. FadeIn stores the color, sets the flag and starts a
 * coroutine. At the end of every frame the coroutine draws an additive screen quad tinted with
 * that color times a random factor. FadeOut clears the flag so the loop ends.
 */
using UnityEngine;
using System.Collections;

public class ScreenFxAdd : MonoBehaviour {
	private Material m_Material;	
	Color color;
	/// <summary>
	/// The loop and the Enabled property read this field, not the component's own enabled state.
	/// </summary>
	bool enabled;
	static ScreenFxAdd m_Instance = null;
	/// <summary>
	/// The first access creates a GameObject, and its Awake then stores itself here.
	/// </summary>
	static ScreenFxAdd Instance
	{
		get
		{
			if (m_Instance == null) 
			{
				m_Instance = new GameObject("ScreenFxAdd").AddComponent<ScreenFxAdd>();
			}
			return m_Instance;
		}
	}
	
	public static bool Enabled
	{
		get
		{
			return Instance.enabled;
		}
	}
	
	void Awake()
	{
		DontDestroyOnLoad(this);
		m_Instance = this;
		
		// Create the shader/material & set the render queue
		m_Material = new Material ("Shader \"Custom/ScreenFxAdd\" { Properties { _MainTex (\"Base (RGB) Trans (A)\", 2D) = \"white\" {} _Color (\"Main Color\", Color) = (0,0,0,0) } " +
		                           "\tSubShader { Blend One One ZWrite Off ZTest Always Tags {\"Queue\"=\"Transparent+1000\"} Pass { Lighting Off SetTexture [_MainTex] { ConstantColor [_Color] Combine Texture * constant } } } } ");
	}
	
	/// <summary>
	/// The material's inline shader blends One One with depth testing off in a late transparent
	/// queue, so the quad brightens everything beneath it.
	/// </summary>
	void DrawQuad(Color aColor)
	{
		m_Material.color = aColor;
		m_Material.SetPass (0);
		
		GL.PushMatrix ();
		// LoadOrtho maps 0..1 to the viewport, so the unit quad fills the screen.
		GL.LoadOrtho ();
			
		// Setup vertex data
		GL.Begin(GL.QUADS);
		GL.Vertex3(0, 0, -1.0f);
		GL.Vertex3(0, 1, -1.0f);
		GL.Vertex3(1, 1, -1.0f);
		GL.Vertex3(1, 0, -1.0f);
		GL.End();
		GL.PopMatrix ();
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void StartUpdateCR()
	{
		StartCoroutine(Update_cr());
	}
	
	IEnumerator Update_cr()
	{
		while (enabled)
		{
			// Waiting for the end of the frame draws the quad after the cameras have rendered.
			yield return new WaitForEndOfFrame();
			// White becomes a gray of up to 0.2 that is added on top, and a new factor is drawn
			// every frame.
			Color col = color * Random.Range(0, 0.2f);
			DrawQuad(col);
			yield return 0;
		}
	}
	
	// Easy static functions
	
	public static void FadeIn(Color c)
	{
		// A FadeIn while already active is ignored, so the color stays and no second coroutine
		// starts.
		if (Instance.enabled) return;
		
		Instance.color = c;
		Instance.enabled = true;
		Instance.StartUpdateCR();
	}
	
	public static void FadeOut()
	{
		// The coroutine exits the next time it checks the flag, which happens after its per-frame
		// yield.
		Instance.enabled = false;
	}
}
