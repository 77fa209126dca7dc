/*
 * Two integer dimensions editable in the inspector, defaulting to 2550 by 3300.
 */
using UnityEngine;

public class HiResScreenShots : MonoBehaviour
{
    public int resWidth = 2550;
    public int resHeight = 3300;
	
}
