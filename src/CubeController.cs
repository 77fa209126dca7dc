/*
 * Moves one lane cube along the spline at its own speed, relative to the main cube's track
 * position. Update also eases the mesh back to its lane after a wall hit, fades the gem flash,
 * plays a one-off passing sound panned by lane difference, and destroys the cube once it is half a
 * unit behind the main cube. Stuck cubes skip the movement part.
 */
using UnityEngine;

public class CubeController : MonoBehaviour {
	
	public int lane;
	
	public Transform cubeMesh;
	public Transform colorMesh;
	
	public int colorIndex = -1;
	
	public float tposition;
	
	public float speed = 0.1f;
	
	public ShipLightFXController lightfx;
	
	public SplineManager spline;
	
	public Transform[] fireFx;
	
	public bool isSticked;
	
	public MainCubeController mainCube;
	
	public GameObject gemFxGO;
	
	public AudioClip dopplerFx;
	public AudioClip unstickFx;
	
	// Use this for initialization
	void Start () {
		superLowQuality = HWInfo.score < 0.25f;
		
		// Clamped to 0.4 to 1; it sets how rarely MoveToPosition refreshes the rotation.
		quality = Mathf.Clamp(HWInfo.score, 0.4f,1f);
		
		Vector3 pos = cubeMesh.localPosition;
		pos.x = lane;
		cubeMesh.localPosition = pos;
		
		gemFxColor = gemFxGO.GetComponent<Renderer>().sharedMaterial.color;
	}
	
	// Update is called once per frame
	void Update () {
		
		if(collidedWithWall){
			Vector3 pos = cubeMesh.localPosition;
			pos.x = Mathf.Lerp(pos.x, lane, Time.deltaTime*20);
			cubeMesh.localPosition = pos;
		}
		
		if(gemFx>0){
			// A gem flash starts at 1 from GemTaken and fades over 0.2 seconds, tinting the
			// material except at the lowest quality.
			gemFx-=Time.deltaTime*5;
			if(!gemFxGO.activeSelf)
				gemFxGO.SetActive(true);
			
			if(!superLowQuality){
				Color fxc = gemFxColor*gemFx;
				gemFxGO.GetComponent<Renderer>().material.color = fxc;
			}
		}
		if(gemFx<0){
			gemFx = 0;
			gemFxGO.SetActive(false);
		}
		
		if(isSticked)
			return;
		
		if(!mainCube.dontMove)
			tposition+=Time.deltaTime*speed;
		
		MoveToPosition(tposition);
		
		if(tposition<mainCube.tposition-.5f){
			Destroy(gameObject);
		}else if(!dopplerPlayed && tposition<mainCube.tposition+.1f){
			dopplerPlayed = true;
			if(MusicManager.sfxEnabled){
				float diffLaneMain = lane-mainCube.lane;
				// A lane difference of 2 gives Lerp(1, .1, .6) = .46, times .6 is about .28
				// volume, panned .6 to the right.
				float volume = Mathf.Lerp(1,.1f,Mathf.Abs(diffLaneMain*.3f))*.6f;
				GetComponent<AudioSource>().panStereo = diffLaneMain*.3f;
				GetComponent<AudioSource>().PlayOneShot(dopplerFx,volume);
			}
		}
	}
	
	private void MoveToPosition(float position){
		
		Vector3 nposition = spline.GetPositionAtTime(position);
		
		transform.position = nposition;
		
		// Rotation updates on a random one in framesToskip frames, 4 at quality 1 and 10 at
		// quality 0.4, while position is set every frame.
		int framesToskip = (int)(4/quality);
		
		if(Random.Range(0,framesToskip)==0){
			Quaternion nrotation = spline.GetRotationAtTime(position);
		
			transform.rotation = nrotation;
		}
	}
	
	public Material GetSharedMaterial(){
		return colorMesh.GetComponent<Renderer>().sharedMaterial;
	}
	
	public void SetColorIndex(int colorIn, Material material){
		colorIndex = colorIn;
		colorMesh.GetComponent<Renderer>().sharedMaterial = material;
	}
	
	float gemFx;
	Color gemFxColor;
	/// <summary>
	/// Flags the cube for explosion, removes its fire effects and shakes the main camera.
	/// </summary>
	public void Explode(){
		setToExplode = true;
		
		foreach(Transform trans in fireFx){
			Destroy(trans.gameObject);
		}
		
		CameraFollower follower = Camera.main.GetComponent<CameraFollower>();
		follower.Shake();
	}
	
	public void DisableCollider(){
		Collider collider = cubeMesh.gameObject.GetComponent<Collider>();
		if(collider!=null)
			 Destroy(collider);
	}
	
	bool collidedWithWall = false;
	bool superLowQuality = false;
	float quality = 1;
	
	public void CollideWithWall(){
		collidedWithWall = true;
		
		lightfx.wallCollide = true;
		
		CameraFollower follower = Camera.main.GetComponent<CameraFollower>();
		follower.Shake();
	}
	
	public void PlayUnstickSnd(){
		if(MusicManager.sfxEnabled)
			GetComponent<AudioSource>().PlayOneShot(unstickFx);
	}
	
	public bool setToExplode;
	
	private bool dopplerPlayed = false;
	
	public void GemTaken(){
		gemFx = 1f;
	}
}
