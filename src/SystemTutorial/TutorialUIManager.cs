/*
 * Keeps a list of tutorial UI objects and looks them up by GameObject name. The list comes from
 * the inspector or, when it is empty, from the direct children of this transform. Once it is
 * filled, callers test for a name, fetch an object by name or deactivate every object in the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SystemTutorial
{
	public class TutorialUIManager : MonoBehaviour
	{
		[SerializeField]
		private List<GameObject> sequenceUIObjects;

		public bool ContainsKey(string key)
		{
			return this.sequenceUIObjects.Find((GameObject obj) => obj.name == key) != null;
		}

		public GameObject GetObject(string key)
		{
			GameObject result;
			try
			{
				// List.Find returns the first match, so with duplicate names the earliest entry
				// wins; with no match the result is null rather than an exception.
				result = this.sequenceUIObjects.Find((GameObject obj) => obj.name == key);
			}
			catch (Exception ex)
			{
				throw new UnityException(ex.Message, ex.InnerException);
			}
			return result;
		}

		public void LoadSequenceUIObjectsFromChild()
		{
			// A list that is already populated, for example from the inspector, is kept as it is.
			if (this.sequenceUIObjects != null && this.sequenceUIObjects.Count > 0)
			{
				return;
			}
			int childCount = base.transform.childCount;
			this.sequenceUIObjects = new List<GameObject>();
			for (int i = 0; i < childCount; i++)
			{
				Transform child = base.transform.GetChild(i);
				// Children that carry the background touch handler are skipped, so they are never
				// returned by name or turned off by AllOff.
				if (child.GetComponent<TutorialBackGroundTouchHandler>() == null)
				{
					this.sequenceUIObjects.Add(child.gameObject);
				}
			}
		}

		public void AllOff()
		{
			this.sequenceUIObjects.ForEach(delegate(GameObject obj)
			{
				obj.SetActive(false);
			});
		}
	}
}
