using UnityEngine;

/// <summary>
/// A rough hardware speed score from the processor count and memory, computed once: about 1 on a
/// phone with 4 cores and 2 GB, below 0.25 on a very weak one.
/// </summary>
public static class HWInfo
{
	// Each factor is capped at 4, so a big machine does not run far past the scripts' ranges.
	public static float score = Mathf.Min(SystemInfo.processorCount / 4f, 4f) * Mathf.Min(SystemInfo.systemMemorySize / 2048f, 4f);
}
