/*
 * Derives sky and building colours from the sun's position for the player's location, and keeps
 * one persistent instance across scenes. Start launches the Refresh coroutine, which colours the
 * scene at once from a saved or default location, then tries GPS and, if that fails, a web lookup.
 * Each found location goes through Calculate, which stores it, saves the better sources and calls
 * CalculateColors. CalculateColors blends the day or night palette toward the sunrise or sunset
 * palette and writes the result into colorNow.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Globalization;
using Astronomy;

public class DayTimeColorManager : MonoBehaviour
{
	
	public ColorData colorDay;
	public ColorData colorSunset;
	public ColorData colorNight;
	public ColorData colorSunsrise;

	/// <summary>
	/// Output palette, overwritten field by field on each CalculateColors call.
	/// </summary>
	public ColorData colorNow;
	
	public bool isNight = false;
	
	public static DayTimeColorManager instance = null;

	private SunCalculator sunCalculator;

	private bool locationRetrieved = false;
	private float latitude = 0;
	private float longitude = 0;
	
	public bool forceNight = false;
	
	
	void Awake() {
		if(forceNight) {
			isNight = true;
		}
		
		// A second instance is destroyed at once, so only the first one persists.
		if(instance != null && instance != this)
		{
			DestroyImmediate(gameObject);
			return;
		}
		
		DontDestroyOnLoad(gameObject);
		instance = this;
	}
	
	
	// Use this for initialization
	void Start () {
		// Devices scoring under 0.25 get a fixed darker night sky.
		if(HWInfo.score < 0.25) {
			colorNight.sky = new Color(30.0f/255.0f, 0, 88.0f/255.0f);
		}
			
		
		StartCoroutine(Refresh());

	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	private IEnumerator Refresh(){
		
		// Once a location is known, later runs only recompute colours and skip the lookups.
		if(locationRetrieved) {
			CalculateColors();
			yield break;
		}
		
		

		float savedLat = PlayerPrefs.GetFloat("LOCATION_LAT", 0);
		float savedLon = PlayerPrefs.GetFloat("LOCATION_LON", 0);
		
		// A stored latitude of exactly 0 counts as nothing saved, so the fixed defaults below are
		// used.
		bool savedLocation = (savedLat != 0);
		
		
		if(!savedLocation) {
			savedLat= -34.59645f;
			savedLon= -58.428127f;
		}
		
		
		// Colours the scene straight away; this location is not re-saved.
		Calculate(savedLat,savedLon,false);
		
		bool gpsSucceeded = false;
		
		if(Input.location.isEnabledByUser) {
			Input.location.Start(5000);
			
			float maxWait = 20.0f;
			// Polls every 0.1 s for at most about 20 s while the service is starting.
			while (Input.location.status == LocationServiceStatus.Initializing && maxWait > 0)
			{
				yield return new WaitForSeconds(0.1f);
				maxWait -= 0.1f;
			}

			if (maxWait > 0 && Input.location.status != LocationServiceStatus.Failed)
			{
				gpsSucceeded = true;
				
				float lat = Input.location.lastData.latitude;
				float lon = Input.location.lastData.longitude;
				Calculate(lat,lon, true);
			}
			
			Input.location.Stop();
		}
		

		
		if(!gpsSucceeded) {
			WWW www = new WWW("http://location.example/services/location.php");
			
			yield return www;
			
			if (string.IsNullOrEmpty(www.error))
			{
				// The response is split on commas and fields 8 and 9, with quotes trimmed, are
				// read as latitude and longitude; replies with fewer than 10 fields are ignored.
				string[] prts = www.text.Split(',');
				
				if(prts.Length >= 10) {
					string latstr = prts[8].Trim('\"');
					string lonstr = prts[9].Trim('\"');
					
					if(!string.IsNullOrEmpty(latstr) && !string.IsNullOrEmpty(lonstr)) {
						float lat = float.Parse(latstr, CultureInfo.InvariantCulture);
						float lon = float.Parse(lonstr, CultureInfo.InvariantCulture);
						
						Calculate(lat,lon, true);
					}
	 			}
			}
		}
	}
	
	private void Calculate(float alatitude, float alongitude, bool saveit) {
		latitude = alatitude;
		longitude = alongitude;
		
		// Only GPS and web results are persisted, for the next launch's first pass.
		if(saveit) {
			PlayerPrefs.SetFloat("LOCATION_LAT", alatitude);
			PlayerPrefs.SetFloat("LOCATION_LON", alongitude);
		}
		
		locationRetrieved = true;
		CalculateColors();		
		
	}
	
	
	public void CalculateColors() {
		DateTime now = DateTime.Now;
		
		// UTC offset in hours, e.g. -180 minutes gives -3.
		float timeZoneHours = (float)TimeZone.CurrentTimeZone.GetUtcOffset(now).TotalMinutes / 60.0f;

		sunCalculator = new SunCalculator(longitude, latitude, 0.0, false);
		
		
		DateTime sunrise = sunCalculator.CalculateSunRise(DateTime.Now).AddHours(timeZoneHours);
		DateTime sunset = sunCalculator.CalculateSunSet(DateTime.Now).AddHours(timeZoneHours);
		
		
		float dayFromSunrise = (float)((sunrise - now).TotalHours);
		// Adding 0.1 h moves the start of night six minutes past sunset.
		float dayFromSunset = (float)((sunset - now).TotalHours) + 0.1f;
		
		// Night means sunset has passed or sunrise is still ahead.
		isNight = dayFromSunset < 0 || dayFromSunrise > 0;

		
		// Sunrise
		float sunriseredUp = Mathf.Abs(dayFromSunrise);
		float sunsetredUp = Mathf.Abs(dayFromSunset);
		
		ColorData colorActual;
		if(!isNight) {
			colorActual = colorDay;
		} else {
			colorActual = colorNight;
		}	
		
		
		ColorData toColor;
		
		float max = 0;
		
		
		// Blends toward whichever event is nearer in time, before or after.
		if(sunriseredUp < sunsetredUp) {
			max = sunriseredUp;
			toColor = colorSunsrise;
		} else {
			max = sunsetredUp;
			toColor = colorSunset;
		}
		
		// Ramps from 0 when the event is 0.75 h away up to 1 at the event; e.g. 20 minutes before
		// sunset gives max 0.433 and time about 0.42.
		float time = (0.75f - max)*1.333333f;
		
		if(time<0) {
			time = 0;
		}
			
		if(time>1) {
			time = 1;
		}
		
		if(forceNight) {
			colorActual = colorNight;
			max = 0;
		}
		
		colorNow.sky = NiceColorLerp(colorActual.sky, toColor.sky, time);
							
		colorNow.buildingsDark = NiceColorLerp(colorActual.buildingsDark, toColor.buildingsDark, time);
		colorNow.buildingsLight = NiceColorLerp(colorActual.buildingsLight, toColor.buildingsLight, time);
		colorNow.buildingsDetail = NiceColorLerp(colorActual.buildingsDetail, toColor.buildingsDetail, time);
		colorNow.buildingsFog = NiceColorLerp(colorActual.buildingsFog, toColor.buildingsFog, time);
		
		colorNow.buildingsContrast = Mathf.Lerp(colorActual.buildingsContrast, toColor.buildingsContrast, time);
		colorNow.buildingsNoise = Mathf.Lerp(colorActual.buildingsNoise, toColor.buildingsNoise, time);
		
	}
	
	
	/// <summary>
	/// Blends in hue, saturation and brightness through HSBColor rather than in RGB.
	/// </summary>
	private Color NiceColorLerp(Color color1, Color color2, float time) {
		
		HSBColor hsb1 = new HSBColor(color1);
		HSBColor hsb2 = new HSBColor(color2);
		HSBColor lerped = HSBColor.Lerp(hsb1,hsb2,time);
		
		Color ret = lerped.ToColor();
		
		return ret;
	}
	
}
