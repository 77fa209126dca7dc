/*
 * Gives deterministic pseudo-random values: SetSeed fills a static table of 1024 ints from MD5
 * hashes of the seed string, and Int, Float and Range read entries by position, so one seed and
 * one position give the same value. SetSeed must run before any read.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;

public class PRandom
{
	#region INSTANCE_VARIABLES

	static int[] data;
	static string randid;

	#endregion
	
	#region CONSTRUCTORS	
	public PRandom ()
	{
	}
	#endregion


	public static string GetCurrentSeedId()
	{
		return randid;
	}
	
	public static string GetDailySeedId()
	{
		string id = DateTime.Now.ToString("d-M-y");
		return id;
	}
	
	public static string GetRandomSeedId()
	{
		string id = UnityEngine.Random.Range(0,10f).ToString();
		return id;
	}
	public static void SetDailySeed()
	{
		SetSeed(GetDailySeedId());
	}
	
	public static void SetRandomSeed()
	{
		SetSeed(GetRandomSeedId());
	}
	public static void SetSeed (string seed)
	{
		randid = seed;
		MD5 md5 = MD5.Create();  
		byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(seed);
		byte[] hash = md5.ComputeHash(inputBytes);
		data = new int[1024];
		for (int i = 0; i < data.Length;)
		{
			// Each 16-byte hash yields 12 overlapping 4-byte ints; the next hash comes from the
			// seed plus the current count, for example seed + "12".
			for (int j = 0; j < hash.Length - 4 && i < data.Length; i++, j++)
			{
				int n = BitConverter.ToInt32(hash, j);
				data[i] = n;
			}
			inputBytes = System.Text.Encoding.ASCII.GetBytes(seed + i);
			hash = md5.ComputeHash(inputBytes);
		}
	}

	public static int Int (int pos)
	{
		if (pos < 0) pos = -pos;
		    
		pos %= data.Length;

		int r = data[pos];
		return r;

	}

	public static float Float (int pos)
	{
		int r = Int(pos);

		float pp = r/((float)int.MaxValue);
		// r / int.MaxValue lies in about -1 to 1, and the shift maps it to 0 to 1.
		pp = (pp + 1.0f) * 0.5f;
		return pp;
	}

	public static int Range(int pos, int min, int max)
	{
		float r = Range(pos, (float)min, (float)max);
		int ir = (int)r;
		// When the float result reaches max it is stepped back, so Range(pos, 0, 5) gives 0 to 4.
		if (ir == max) ir--;
		return ir;
	}

	public static float Range(int pos, float min, float max)
	{
		float r = Float(pos);
		r = r * (max - min) + min;	
		return r;
	}

	public static Vector3 InsideUnitSphere(int pos)
	{
		return new Vector3(Range(pos, -1f, 1f),Range(pos+1, -1f, 1f),Range(pos+2, -1f, 1f));
	}


}
