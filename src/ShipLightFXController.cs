using UnityEngine;

/// <summary>
/// The crash light of the ship or of a cube, drawn by the renderer beside it: lit at the crash point
/// while colliding, and short flashes that fade out.
/// </summary>
public class ShipLightFXController : MonoBehaviour
{
	public Transform collidingWith;
	public bool backCollide;
	public bool wallCollide;

	// A flash at 1 fades out in 0.25 s.
	const float FADE_SPEED = 4f;

	Renderer rend;
	Color baseColor;
	Vector3 homePos;
	float intensity;

	void Start ()
	{
		rend = GetComponent<Renderer>();
		baseColor = rend.material.color;
		homePos = transform.localPosition;
		rend.enabled = false;
	}

	public void AnimateSmallExplossion ()
	{
		intensity = 1f;
	}

	void Update ()
	{
		if (backCollide || wallCollide)
		{
			backCollide = false;
			wallCollide = false;
			intensity = 1f;
		}

		if (collidingWith != null)
		{
			transform.position = collidingWith.position;
			intensity = 1f;
		}
		else
		{
			transform.localPosition = homePos;
			intensity = Mathf.Max(0f, intensity - Time.deltaTime * FADE_SPEED);
		}

		rend.enabled = intensity > 0f;
		rend.material.color = baseColor * intensity;
	}
}
