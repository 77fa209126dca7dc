using UnityEngine;

/// <summary>
/// Places what the main cube meets ahead of it: patterns of cubes, gems between them and, now and
/// then, the power-up marker.
/// </summary>
public class TrackManager : MonoBehaviour {
	
	public PatternLoader patternLoader;
	public CubeController cubePrefab;
	public GemController gemPrefab;
	public MainCubeController mainCube;
	public SplineManager spline;
	public PowerupMarker powerupMarker;
	
	// In track time, where 0.01 is one world unit: between the rows of a pattern, from the last row
	// to the next pattern (longer after a big one), and how far ahead of the main cube cubes stand.
	const float rowGap = 0.08f;
	const float smallGap = 0.3f;
	const float bigGap = 0.5f;
	const float reach = 1.4f;
	const int gemsPerGap = 3;
	
	// One shared material per cube colour, 0..2 as the walls' colours.
	Material[] materials = new Material[3];
	// Start of the next pattern. It moves on at cube speed, as what was placed does.
	float placed;
	float nextPowerup;
	float powerupSpacing = 10f;
	// Running PRandom position, away from the spline's.
	int n = 500;
	
	void Start () {
		for(int i = 0; i < materials.Length; i++){
			materials[i] = new Material(cubePrefab.GetSharedMaterial());
			materials[i].color = GameManager.colors[i];
		}
		UpgradesManager um = UpgradesManager.instance;
		if(um.frenzyLevel > 0)
			powerupSpacing = um.frenzyUpgrades[um.frenzyLevel-1].value;
		placed = mainCube.tposition + 0.5f;
		// No cubes on the stretch a headstart covers (its value is in world units).
		if(um.headstartLevel > 0)
			placed += um.headstartUpgrades[um.headstartLevel-1].value*0.01f;
		nextPowerup = placed + powerupSpacing;
	}
	
	void Update () {
		placed += Time.deltaTime*cubePrefab.speed;
		while(placed < mainCube.tposition + reach)
			PlacePattern();
	}
	
	void PlacePattern(){
		PatternLoader.Pattern pattern = patternLoader.GetRandomPattern(n++);
		foreach(PatternLoader.PatternLine line in pattern.lines){
			// Columns count from the centre: 7 columns are lanes -3..3.
			for(int i = 0; i < line.colors.Length; i++){
				if(line.colors[i] == -1)
					NewCube(i - (line.colors.Length - 1)/2, placed, PRandom.Range(n++, 0, materials.Length));
			}
			placed += rowGap;
		}
		float gap = pattern.IsBig() ? bigGap : smallGap;
		float from = placed - rowGap;
		placed = from + gap;
		
		// Gems and the marker stand still, so they go where the main cube will meet this gap.
		int lane = PRandom.Range(n++, 0, 7) - 3;
		int count = Mathf.RoundToInt(gemsPerGap*mainCube.upgradeGemsQ);
		for(int i = 1; i <= count; i++){
			GemController gem = (GemController)Instantiate(gemPrefab);
			gem.lane = lane;
			gem.mainCube = mainCube;
			gem.tposition = Meet(from + gap*i/(count + 1));
			Place(gem.transform, gem.tposition);
		}
		if(!mainCube.isTutorial && from > nextPowerup){
			nextPowerup += powerupSpacing;
			powerupMarker.MoveToPosition(Meet(from + gap*0.5f), lane > 0 ? lane - 2 : lane + 2);
		}
	}
	
	/// <summary>
	/// Where the main cube will meet something now at t that moves on at cube speed.
	/// </summary>
	float Meet(float t){
		float c = cubePrefab.speed;
		return t + (t - mainCube.tposition)*c/Mathf.Max(mainCube.speed - c, 0.05f);
	}
	
	CubeController NewCube(int lane, float t, int color){
		CubeController cube = (CubeController)Instantiate(cubePrefab);
		cube.spline = spline;
		cube.mainCube = mainCube;
		cube.tposition = t;
		cube.lane = lane;
		cube.SetColorIndex(color, materials[color]);
		Place(cube.transform, t);
		return cube;
	}
	
	void Place(Transform tr, float t){
		tr.position = spline.GetPositionAtTime(t);
		tr.rotation = spline.GetRotationAtTime(t);
	}
	
	/// <summary>
	/// Tutorial step 5: a cube stuck beside the main cube, to be knocked off against a wall.
	/// </summary>
	public void AddCubeStickedForTutorialStep(){
		int lane = mainCube.lane < 3 ? mainCube.lane + 1 : mainCube.lane - 1;
		mainCube.Stick(NewCube(lane, mainCube.tposition, Random.Range(0, materials.Length)));
	}
}
