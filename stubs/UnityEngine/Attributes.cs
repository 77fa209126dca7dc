// Part of the stand-in for the Unity engine (stubs/UnityEngine): the Inspector attributes SerializeField and HideInInspector.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }
}
