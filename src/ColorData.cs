/*
 * Serializable palette of sky and building colours, plus building contrast and noise values.
 */
using UnityEngine;

[System.Serializable]
public class ColorData{
	public Color sky;
	
	public Color buildingsDark;
	public Color buildingsLight;
	public Color buildingsDetail;
	public Color buildingsFog;
	
	public float buildingsContrast;
	public float buildingsNoise;
}
