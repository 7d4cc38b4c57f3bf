using UnityEngine;

namespace Aspect.Framework.Debugging
{
	public class DebugMonoBehaviour : MonoBehaviour
	{
		protected virtual void Awake()
		{
			// Outside a debug build the whole GameObject is removed, not only this component.
			if( !Debug.isDebugBuild )
			{
				//NOTE: not Debug running so destroy this object.
				Destroy( gameObject );
			}
		}
	}
}
