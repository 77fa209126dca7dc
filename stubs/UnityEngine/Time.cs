// Part of the stand-in for the Unity engine (stubs/UnityEngine): Time and Random.
using System;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get { return EngineHost.FrameTime * EngineHost.timeScale; } }
		public static float unscaledDeltaTime { get { return EngineHost.FrameTime; } }
		public static float time { get { return (float)EngineHost.time; } }
		public static float timeScale
		{
			get { return EngineHost.timeScale; }
			set { EngineHost.timeScale = value < 0f ? 0f : value; }
		}
		public static int frameCount { get { return EngineHost.frameCount; } }
		public static float unscaledTime { get { return EngineHost.frameCount * EngineHost.FrameTime; } }
	}

	public static class Random
	{
		/// <summary>
		/// Seeded with 0, so every run repeats one sequence until Seed is called; Unity seeds
		/// differently each start.
		/// </summary>
		static System.Random rng = new System.Random(0);

		internal static void Seed(int seed) { rng = new System.Random(seed); }

		// 0..1, both included.
		public static float value { get { return rng.Next(0x1000001) / (float)0x1000000; } }
		public static float Range(float min, float max) { return min + (max - min) * value; }
		public static int Range(int min, int max) { return max <= min ? min : min + (int)(rng.NextDouble() * ((long)max - min)); }
		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (v.sqrMagnitude <= 1f) return v;
				}
			}
		}
	}
}
