// Stand-in for UnityEngine.Serialization (Unity engine): a script imports the namespace but marks no
// field with FormerlySerializedAs, so the attribute stands empty.
using System;

namespace UnityEngine.Serialization
{
	public class FormerlySerializedAsAttribute : Attribute
	{
	}
}
