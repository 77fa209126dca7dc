/*
 * Streams an endless grid of 100-unit city cells around the main car. Start builds cumulative
 * weights from each block prefab's quantity and an empty pool per prefab, then AddNeededBlocks
 * fills the cells within a circle around the car: all of them in the first frames, one per frame
 * after that. CreateBlockAtPos picks a weighted prefab, reuses a pooled instance when one exists
 * and records it in blocksAdded by cell. Far, old blocks are deactivated back into their pools,
 * and DestroyOnDie stops streaming and animates every block away.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Integer cell coordinates, used as keys of blocksAdded and compared by x and y.
/// </summary>
public struct IntVector2{
	public int x;
	public int y;
	
	public IntVector2(int xx, int yy){
		x = xx;
		y = yy;
	}
	
	public float DistanceTo(IntVector2 other){
		return DistanceTo(other.x,other.y);
	}
	
	public float DistanceTo(int otherx, int othery){
		int distancex = otherx - x;
		int distancey = othery - y;
		float distance = Mathf.Sqrt(distancex*distancex+distancey*distancey);
		return distance;
	}
	
	public int DistanceSquareTo(IntVector2 other){
		return DistanceSquareTo(other.x,other.y);
	}
	
	/// <summary>
	/// Squared distance avoids the square root; from (0,0) to (3,2) it gives 13.
	/// </summary>
	public int DistanceSquareTo(int otherx, int othery){
		int distancex = otherx - x;
		int distancey = othery - y;
		int distance = distancex*distancex+distancey*distancey;
		return distance;
	}
	
	public override bool Equals (object obj) {
		IntVector2 v2 = (IntVector2)obj;
		return (x==v2.x && y==v2.y);
	}
}

public class CityMapManager : MonoBehaviour {
	public Transform mainCar;
	public Camera cam;
	
	/// <summary>
	/// Cell radius around the car that is kept filled; reduced to 1 on weak hardware.
	/// </summary>
	int creationReach = 3;
	
	public GameObject[] blocks;
	
	public GameObject lowQualityBlock;
	
	private float timeRunning = 0;
	
	private bool died;
	
	public Material buildingMaterial;
	public Material buildingMaterialDetail;
	
	private Hashtable blocksAdded = new Hashtable();
	
	private bool gameAlreadyStarted;
	
	void Start () {
		// Below a hardware score of 0.25 only the low-quality prefab is used, within a one-cell
		// reach.
		if(HWInfo.score < 0.25f){
			blocks = new GameObject[]{lowQualityBlock};
			creationReach = 1;
		}
		Setcolors();
		unusedBlocks 		= new LinkedList<BuildingBlockManager>[blocks.Length];
		
		blocksQuantitySums	= new float[blocks.Length];
		int idBlock = 0;
		float sumQuantity = 0;
		
		foreach(GameObject block in blocks){
			BuildingBlockManager blockManager = block.GetComponent<BuildingBlockManager>();
			
			sumQuantity += blockManager.quantity;
			
			// Running totals of quantity: weights 1, 2, 1 give 1, 3, 4, which GetBlockIdAtPos
			// searches with a random number.
			blocksQuantitySums[idBlock] = sumQuantity;
			
			unusedBlocks[idBlock] = new LinkedList<BuildingBlockManager>();
			
			idBlock++;
		}
		
		AddNeededBlocks();
	}
	
	void Update () {
		gameAlreadyStarted = true;
		
		if(died){
			return;
		}
		
		AddNeededBlocks();
		// Cleared only after AddNeededBlocks has run once in Update, so Start and the first Update
		// both fill the whole area.
		firstUpdate = false;
		
		timeRunning+=Time.deltaTime;
	}
	
	/// <summary>
	/// Copies the current DayTimeColorManager palette into the building materials' shader
	/// properties and the camera background.
	/// </summary>
	void Setcolors(){
		DayTimeColorManager.instance.CalculateColors();
		buildingMaterial.SetColor("_LightColor",DayTimeColorManager.instance.colorNow.buildingsLight);
		buildingMaterial.SetColor("_DarkColor",DayTimeColorManager.instance.colorNow.buildingsDark);
		buildingMaterial.SetColor("_FogColor",DayTimeColorManager.instance.colorNow.buildingsFog);
		buildingMaterial.SetFloat("_Noise",DayTimeColorManager.instance.colorNow.buildingsNoise);
		buildingMaterial.SetFloat("_Contrast",DayTimeColorManager.instance.colorNow.buildingsContrast);
		
		buildingMaterial.SetColor("_SkyColor",DayTimeColorManager.instance.colorNow.sky);
		buildingMaterialDetail.SetColor("_Color",DayTimeColorManager.instance.colorNow.buildingsDetail);
		buildingMaterialDetail.SetColor("_FogColor",DayTimeColorManager.instance.colorNow.buildingsFog);
		buildingMaterialDetail.SetFloat("_Noise",DayTimeColorManager.instance.colorNow.buildingsNoise);
		
		Camera.main.backgroundColor = DayTimeColorManager.instance.colorNow.sky;
	}
	
	bool firstUpdate = true;
	
	void AddNeededBlocks(){
		// Cells in the square count when their squared distance is at most (reach+1)^2; with reach
		// 3 that is 16, so the corners at squared distance 18 are skipped.
		int maxDistanceSquare = (creationReach+1)*(creationReach+1);
		
		IntVector2 mainCarPosition = GetBlockIndexAtPosition(mainCar.position);
		
		for(int ix = mainCarPosition.x-creationReach ; ix<mainCarPosition.x+creationReach+1; ix++){
			for(int iy = mainCarPosition.y-creationReach; iy<mainCarPosition.y+creationReach+1; iy++){
				if(mainCarPosition.DistanceSquareTo(ix,iy)<=maxDistanceSquare){
					IntVector2 blockPosition = new IntVector2(ix,iy);
					bool positionVisible = true;
					bool positionAlreadyCreated = blocksAdded.ContainsKey(blockPosition);
					if(positionVisible || firstUpdate){
						if(!positionAlreadyCreated){
							// Blocks only appear animated after the first second of play.
							CreateBlockAtPos(blockPosition.x,blockPosition.y,timeRunning>1f);
							
							// After the first frame at most one block is created per call,
							// spreading the cost over frames.
							if(!firstUpdate)
								return;
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Walks the segment in 100-unit steps, one cell width, making sure each visited cell has a
	/// block, then the end cell; when both points are equal only the end cell is checked.
	/// </summary>
	public void EnsureCityIsCreated(Vector3 fromPoint,Vector3 toPoint){
		Vector3 direction = (toPoint-fromPoint).normalized*100f;
		
		Vector3 currentPoint = fromPoint;
		while((currentPoint-fromPoint).magnitude<(toPoint-fromPoint).magnitude ){
			IntVector2 block = GetBlockIndexAtPosition(currentPoint);
			
			EnsureCityIsCreated(block);
			
			currentPoint += direction;
		}
		
		IntVector2 toPointBlock = GetBlockIndexAtPosition(toPoint);
		EnsureCityIsCreated(toPointBlock);
	}
	
	private void EnsureCityIsCreated(IntVector2 atpos){
		bool positionAlreadyCreated = blocksAdded.ContainsKey(atpos);
		if(!positionAlreadyCreated){
			CreateBlockAtPos(atpos.x,atpos.y,timeRunning>1f);
		}
	}
	
	LinkedList<BuildingBlockManager>[] unusedBlocks;
	float[] blocksQuantitySums;
	
	/// <summary>
	/// Returns at most one far, old block, of any type, to its pool, and only when the requested
	/// type's pool is empty.
	/// </summary>
	void TryToFreeBlocks(int blockId){
		if(unusedBlocks[blockId].Count>0)
			return; // no need to free blocks of that type as there's already a block available
		
		IntVector2 cameraBlockPosition = GetBlockIndexAtPosition(cam.transform.position);
		
		foreach(DictionaryEntry entry in blocksAdded){
			IntVector2 bpos = (IntVector2)entry.Key;
			// Eligible blocks lie more than creationReach+2 cells from the camera's cell and are
			// older than 200 frames.
			if(bpos.DistanceTo(cameraBlockPosition)>creationReach+2){
				// position is far away from camera, make same calculation for the block distance
				BuildingBlockManager blockManager = (BuildingBlockManager)entry.Value;
				
				if(blockManager.framesFromCreation>200){
					blocksAdded.Remove(bpos);
					
					unusedBlocks[blockManager.blockId].AddLast(blockManager);
					blockManager.gameObject.SetActive(false);
					// Stopping right after Remove means the Hashtable is not enumerated further
					// after it changed.
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Applies the TryToFreeBlocks rule to every eligible block; keys are collected and removed
	/// after the loop, since the Hashtable cannot change while it is enumerated.
	/// </summary>
	public void ForceFreeAllUnusedBlocks(){
		IntVector2 cameraBlockPosition = GetBlockIndexAtPosition(cam.transform.position);
		
		List<IntVector2> keysToRemove = null;
		foreach(DictionaryEntry entry in blocksAdded){
			IntVector2 bpos = (IntVector2)entry.Key;
			if(bpos.DistanceTo(cameraBlockPosition)>creationReach+2){
				// position is far away from camera, make same calculation for the block distance
				BuildingBlockManager blockManager = (BuildingBlockManager)entry.Value;
				
				if(blockManager.framesFromCreation>200){
					if(keysToRemove == null)
						keysToRemove = new List<IntVector2>();
					keysToRemove.Add(bpos);
					
					unusedBlocks[blockManager.blockId].AddLast(blockManager);
					blockManager.gameObject.SetActive(false);
				}
			}
		}
		
		if(keysToRemove != null){
			foreach(IntVector2 intv in keysToRemove){
				blocksAdded.Remove(intv);
			}
		}
	}
	
	int totalBlocksInstantiated = 0;
	void PreCreateBlocks(int quantity){
		// Instantiates a ceil(sqrt(quantity)) square grid of inactive pooled blocks; 10 gives 4 by
		// 4, so 16 blocks.
		int sqrtqt = (int)Mathf.Ceil(Mathf.Pow(quantity,0.5f));
		for(int ix = 0 ; ix < sqrtqt ; ix++){
			for(int iy = 0 ; iy < sqrtqt ; iy++){
				IntVector2 position = new IntVector2(ix,iy);
				int idBlock = GetBlockIdAtPos(position);
				
				GameObject blockInstance = (GameObject)Instantiate(blocks[idBlock]);
				BuildingBlockManager buildingBlockManager = blockInstance.GetComponent<BuildingBlockManager>();
				unusedBlocks[idBlock].AddLast(buildingBlockManager);
				
				blockInstance.SetActive(false);
				
				totalBlocksInstantiated++;
			}
		}
	}

    void CreateBlockAtPos(int posx, int posy, bool animated) {
        // A cell is a wall when exactly one coordinate is odd, negative coordinates too.
        bool wall = (posx & 1) != (posy & 1);

        IntVector2 blockPosition = new IntVector2(posx, posy);

        int idBlock = GetBlockIdAtPos(blockPosition);
        // Once 20 or more blocks exist, the id is redrawn up to a tenth of that count (35 gives 3
        // tries) until it has a pooled instance and is not 1 off a wall cell.
        int instanceThresold = totalBlocksInstantiated / 10;

        // try to avoid not to reinstancing always the same block
        if (instanceThresold > 1 && gameAlreadyStarted) {
            for (int i = 0; i < instanceThresold; i++) {
                if (unusedBlocks[idBlock].Count > 0 && (idBlock != 1 || wall))
                    break;
                idBlock = GetBlockIdAtPos(blockPosition); // and try to find a block idea different from the last one
            }
        }

        // Prefab 1 is kept for wall cells; anywhere else the id is redrawn uniformly until it is
        // not 1.
        while (idBlock == 1 && !wall) {
            idBlock = Random.Range(0, blocks.Length);
        }

        Vector3 position = GetPositionForBlockIndex(posx, posy);

        GameObject myNewBlock;
        if (unusedBlocks[idBlock].Count > 0) {
            BuildingBlockManager reusedBlock = unusedBlocks[idBlock].First.Value;
            myNewBlock = reusedBlock.gameObject;
            myNewBlock.SetActive(true);
            unusedBlocks[idBlock].RemoveFirst();
        } else {
            totalBlocksInstantiated++;
            myNewBlock = (GameObject)Instantiate(blocks[idBlock]);
        }

        // Cell positions are offsets from this manager's transform.
        myNewBlock.transform.position = position + transform.position;
        myNewBlock.transform.parent = transform;

        Vector3 newRotation = new Vector3(0, 90 * PRandom.Range(posx * 50 + posy, 0, 3), 0);
        myNewBlock.transform.eulerAngles = newRotation;

        BuildingBlockManager blockManager = myNewBlock.GetComponent<BuildingBlockManager>();

        blocksAdded[blockPosition] = blockManager;

        blockManager.Initialize(animated);
        // Set from the id finally chosen, so the block goes back to the matching pool when freed.
        blockManager.blockId = idBlock;
    }

    int GetBlockIdAtPos(IntVector2 pos){
		if(blocks.Length == 1)
			return 0; //low quality
		
		// Weighted draw: with sums 1, 3, 4 and a random 2.5, the loop stops at index 1, the first
		// sum not below the value.
		float totalQuantity		= blocksQuantitySums[blocksQuantitySums.Length-1];
		float random			= Random.Range(0f,totalQuantity);
		int idDefinitive		= 0;

		while(blocksQuantitySums[idDefinitive]<random){
			idDefinitive++;
		}
		
		return idDefinitive;
	}
	
	/// <summary>
	/// Rounds to the nearest 100-unit cell, halves away from zero: x 149 gives 1, 151 gives 2, -60
	/// gives -1 and -40 gives 0.
	/// </summary>
	IntVector2 GetBlockIndexAtPosition(Vector3 position){
		int indexx;
		if(position.x >= 0)
			indexx	= (int)((position.x+50)/100);
		else
			indexx	= (int)((position.x-50)/100);
		
		int indexy;
		if(position.z >= 0)
			indexy	= (int)((position.z+50)/100);
		else
			indexy	= (int)((position.z-50)/100);
		
		return new IntVector2(indexx,indexy);
	}
	
	Vector3 GetPositionForBlockIndex(int ix, int iy){
		Vector3 ret = new Vector3(ix*100,0,iy*100);
		return ret;
	}
	
	/// <summary>
	/// Tests a 60 by 10 by 60 box at the cell's centre against cam's frustum.
	/// </summary>
	bool IsBlockVisible(int ix, int iy){
		Vector3 bpos = GetPositionForBlockIndex(ix,iy);
		
		Plane[] planes = GeometryUtility.CalculateFrustumPlanes(cam);
		
		if (GeometryUtility.TestPlanesAABB(planes, new Bounds(bpos, new Vector3(60, 10, 60)))) {
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// The died flag makes this run only once and stops Update from adding blocks; every placed
	/// block then animates down.
	/// </summary>
	public void DestroyOnDie(){
		if(died)
			return;
		died = true;
		
		foreach(DictionaryEntry entry in blocksAdded){
			BuildingBlockManager buildingBlockManager = (BuildingBlockManager)entry.Value;
			
			buildingBlockManager.AnimateDestroyOnDie();
		}
	}
}
