/*
 * On a drop, raycasts everything under the pointer and logs the name of each hit object except
 * itself, then logs the drop position.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

namespace Sandbox
{
	public class DropHandlerTest : MonoBehaviour,IDropHandler {

		public void OnDrop(PointerEventData eventdata)
		{
			List<RaycastResult> list = new List<RaycastResult>();
			// RaycastAll fills the list with every raycast target under the pointer, including
			// this object.
			EventSystem.current.RaycastAll(eventdata, list);
			foreach(var item in list)
            {
				if(item.gameObject == this.gameObject)
                {
					continue;
                }
				Debug.Log("item.gameObject.name=" + item.gameObject.name);
			}
			Debug.Log("yaaaaaaa" + eventdata.position);
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			List<RaycastResult> list = new List<RaycastResult>();
			EventSystem.current.RaycastAll(eventData, list);
			foreach (var item in list)
			{
				// Unlike OnDrop, this logs every hit, including this object.
				Debug.Log("item.gameObject.name=" + item.gameObject.name);
			}
			Debug.Log("yaaaaaaa" + eventData.position);
		}
	}
}
