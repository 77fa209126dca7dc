using UnityEngine;

//READ: LODDisable
//This script disables the LOD object if the HWInfo score is lower than requested.

public class LODDisable : MonoBehaviour {
	
	public float disableIfHWInfoLowerThan = 0.25f;
	
	// Use this for initialization
	void Start () {
		// Checked once at Start; the object stays hidden even if the score later changes.
		if (HWInfo.score < disableIfHWInfoLowerThan)
		{
			gameObject.SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
