// Part of the stand-in for the Unity engine (stubs/UnityEngine): SystemInfo, read from the real machine.
using System;

namespace UnityEngine
{
	public static class SystemInfo
	{
		public static int processorCount { get { return Environment.ProcessorCount; } }
		// Megabytes of memory the process can use (physical memory, or a container's limit).
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
	}
}
