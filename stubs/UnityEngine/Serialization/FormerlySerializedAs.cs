// Stand-in for UnityEngine.Serialization.FormerlySerializedAsAttribute (Unity engine): an inspector
// marker for a renamed field; only a marker here.
using System;

namespace UnityEngine.Serialization
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class FormerlySerializedAsAttribute : Attribute
	{
		public FormerlySerializedAsAttribute(string oldName) { this.oldName = oldName; }

		public string oldName { get; private set; }
	}
}
