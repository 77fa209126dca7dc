/*
 * Builds a rail mesh as a ring of cross-section rows. Each row copies the world positions of
 * sectionRoot's children, and quads join it to the previous row. Initialize allocates fixed arrays
 * for 100 rows, and AddSegment writes a row whenever the root has moved far enough, wrapping by
 * modulo. After MarkUnused, the object adds itself to the controller's free list for its side once
 * it is off screen, and Reset rebuilds it for reuse. Colored materials are cached statically and
 * shared by every instance.
 */
using UnityEngine;

public class RailShaper : MonoBehaviour {
	
	public PathMakerController makerController;
	public Transform sectionRoot;
	
	/// <summary>
	/// The ring holds this many rows; the row used is currentSection % sections, so section 100
	/// overwrites row 0.
	/// </summary>
	private int sections = 100;
	private Vector3 lastPosition;
	private int currentSection;
	private bool notUsed;
	private bool reportedFree;
	public int activeColors = 3;
	public bool closeMesh;
	public int colorIndex = -1;
	public float fromTPos;
	public float toTPos;
	private float texturePosition;
	private float quality;
	private bool superLowQuality;
	private Vector3 prevRotation = new Vector3(0,0,0);
	public bool isTutorial;
	// Use this for initialization
	void Start () {
		// A lower hardware score shrinks quality, which makes AddSegment wait for a longer
		// distance between rows.
		quality = Mathf.Clamp(HWInfo.score,0.3f,1f);
		superLowQuality = HWInfo.score < 0.25f;
		Initialize ();
	}
	/// <summary>
	/// This is shared by all instances and is sized by whichever instance initializes first.
	/// </summary>
	static Material[] materials = null;
	void Initialize(){
		if(materials == null){
			materials = new Material[activeColors];	
		}
		fromTPos = makerController.createdSplineUpToTime;
		toTPos = makerController.createdSplineUpToTime; 
		lastPosition = sectionRoot.position;
		
		MeshFilter m = GetComponent<MeshFilter>();
		
		
		Mesh mesh = m.mesh;
		mesh.MarkDynamic();
		
		// There is one vertex per child per row, and each child adds two triangles of 3 indices
		// per row; with 8 children that gives 800 vertices and 4800 indices.
		Vector3[] v = new Vector3[sectionRoot.childCount*sections];
		Vector3[] n = new Vector3[sectionRoot.childCount*sections];
		Vector2[] u = new Vector2[sectionRoot.childCount*sections];
		
		int[] t = new int[sectionRoot.childCount*sections*2*3];
		
		System.Array.Clear(v,0,v.Length);
		System.Array.Clear(n,0,n.Length);
		System.Array.Clear(t,0,t.Length);
		
		mesh.vertices = v;
		mesh.normals = n;
		mesh.triangles = t;
		mesh.uv = u;
		
		AddSegment(true);
		
	}
	// Update is called once per frame
	void Update () {
		// The object is freed only when it is unused and no longer visible, and reportedFree keeps
		// it from being added twice.
		if(notUsed && !reportedFree && !GetComponent<Renderer>().isVisible){
			reportedFree = true;
			if(gameObject.GetComponent<SideLeftWall>() != null){
				makerController.sideLeftUnused.Add(this);
			}else{
				makerController.sideRightUnused.Add(this);
			}
		}
	}
	public void AddSegment(){
		AddSegment(false);
	}
	public void AddSegment(bool forced){
		if(notUsed){
			return;	
		}
		float dist = Vector3.Distance(sectionRoot.position,lastPosition);
		Vector3 dr = sectionRoot.eulerAngles - prevRotation;
		float drm = Mathf.Abs (dr.magnitude);		
		
		float qual = 1f;
		if(superLowQuality){
			qual = 0.25f;	
		}

		// With quality 1, dist 10 and no rotation, 10 > 8 and a row is drawn; a rotation change of
		// 1 lowers the threshold to 4.
		bool draw = dist*quality*qual > 8f-drm*4;
		if(!forced && !draw){
			return;	
		}
		prevRotation = sectionRoot.eulerAngles;
		// The texture V coordinate advances by 0.2 per unit of distance travelled.
		texturePosition += dist*0.2f;
		
		toTPos = makerController.createdSplineUpToTime;
		
		MeshFilter m = GetComponent<MeshFilter>();
		
		
		Mesh mesh = m.mesh;
		
		lastPosition = sectionRoot.position;
		
		Vector3[] v = mesh.vertices;
		Vector3[] n = mesh.normals;
		Vector2[] u = mesh.uv;
		
		// For section 103 with 8 children, the row is 3, its first vertex is 24 and its triangle
		// slot starts at 144.
		int startVertice = (currentSection%sections)*sectionRoot.childCount;
		int startTriange = (currentSection%sections)*sectionRoot.childCount*2*3;
		
				
		
		
		Vector3[] np = new Vector3[sectionRoot.childCount];
		Vector3[] nn = new Vector3[sectionRoot.childCount];	
		Vector2[] nu = new Vector2[sectionRoot.childCount];	
		int i = 0;
		foreach(Transform t in sectionRoot){
			np[i] = t.position;
			Vector3 nnn = t.localPosition;
			// The normal is the child's local offset turned by its world rotation, and it is not
			// normalized.
			nnn = t.rotation * nnn;
			nn[i] = nnn;
			// U runs from 0 to 1 across the children.
			nu[i] = new Vector2( (float)i/(sectionRoot.childCount-1)   ,texturePosition);
			i++;
		}
		for(int m2 = 0; m2 < np.Length; m2++){
			v[m2+startVertice] = (np[m2]);
			n[m2+startVertice] = nn[m2];
			u[m2+startVertice] = nu[m2];
		}
		
		mesh.vertices = v;
		mesh.normals = n;
		mesh.uv = u;
		
		// Row 0 has no predecessor, so a second forced row is written at once from the same
		// positions, and quads join the two rows.
		if(currentSection == 0){
			currentSection++;
			AddSegment(true);
			return;	
		}
		
		int[] t2 = mesh.triangles;
		int count = 2*np.Length;
		
		// theV is the first vertex of the previous row, wrapping at the start of the ring: with
		// 800 vertices and 8 children, row 0 gives -8 + 800 = 792.
		int theV = startVertice - np.Length;
		if(theV < 0){
			theV +=  v.Length;	
		}
		for(int t = 0; t < count/2;t++){
			int closeThing = 0;
			// The last column subtracts np.Length so that its quad joins back to column 0 and
			// closes the loop.
			if(t == count/2-1){
				closeThing = np.Length;
			}
			
			// correct triangles for old parts
			startTriange = (currentSection%sections)*sectionRoot.childCount*2*3;
			// The modulo lets the quads joining the last row to row 0 wrap around the vertex
			// buffer.
			t2[t*6+startTriange] = theV;
			t2[t*6+1+startTriange] = (theV+np.Length)%(v.Length);
			t2[t*6+2+startTriange] = (theV+1- closeThing)%(v.Length);
			
			t2[t*6+3+startTriange] = (theV+1- closeThing)%(v.Length);
			t2[t*6+4+startTriange] = (theV+np.Length)%(v.Length);
			t2[t*6+5+startTriange] = (theV+np.Length+1 - closeThing)%(v.Length);
			
			// correct triangles for new parts 
			
			startTriange = ((currentSection+1)%sections)*sectionRoot.childCount*2*3;
			// Copying these quads into the next slot replaces the stale triangles there, which
			// would otherwise join the newest row to the row about to be overwritten.
			t2[t*6+startTriange] = theV;
			t2[t*6+1+startTriange] = (theV+np.Length)%(v.Length);
			t2[t*6+2+startTriange] = (theV+1 - closeThing)%(v.Length);
			
			t2[t*6+3+startTriange] = (theV+1 - closeThing)%(v.Length);
			t2[t*6+4+startTriange] = (theV+np.Length)%(v.Length);
			t2[t*6+5+startTriange] = (theV+np.Length+1 - closeThing)%(v.Length);
			theV++;
		}
		
		mesh.triangles = t2;
		
		// Bounds are recomputed only on every other section.
		if(currentSection%2 == 0){
			mesh.RecalculateBounds();	
		}
		currentSection++;
	}
	public void SetRandomColor(){
		// Early tutorial levels keep the current material.
		if(isTutorial && TutorialManager.currentLevel < 5){
			return;	
		}
		colorIndex = Random.Range(0,activeColors);
		Material mater = materials[colorIndex];
		// The first use of a color tints this renderer's own material and caches it; later calls
		// with the same index share that cached material.
		if(mater == null){
				GetComponent<Renderer>().material.color = GameManager.colors[colorIndex];
				mater = GetComponent<Renderer>().sharedMaterial;
				materials[colorIndex] = mater;
			
		}
		GetComponent<Renderer>().sharedMaterial = mater;
	}
	
	/// <summary>
	/// This stops further AddSegment calls and refreshes the bounds, so the visibility test in
	/// Update uses the final mesh.
	/// </summary>
	public void MarkUnused(){
		notUsed = true;
		MeshFilter m = GetComponent<MeshFilter>();
		
		
		Mesh mesh = m.mesh;
		mesh.RecalculateBounds();
	}
	/// <summary>
	/// The mesh is cleared and Initialize starts again at section 0 with a forced first row.
	/// </summary>
	public void Reset(){
		reportedFree = false;
		notUsed = false;
		currentSection = 0;
		colorIndex = -1;
		fromTPos = 0f;
		toTPos = 0f;
		texturePosition = 0f;
	
		MeshFilter m = GetComponent<MeshFilter>();
		
		
		Mesh mesh = m.mesh;
		mesh.Clear();
		Initialize();
	}
}
