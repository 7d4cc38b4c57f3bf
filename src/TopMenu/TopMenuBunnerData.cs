/*
 * Holds a banner record made of a texture name, a target scene and a URL, plus a wrapper that
 * holds a list of these records. All fields are private and exposed through read-only properties,
 * so outside the constructors nothing here changes them.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace TopMenu
{
	[Serializable]
	public class TopMenuBunnerData
	{
		[SerializeField]
		private string textureName;
		public string TextureName { get { return textureName; } }
		[SerializeField]
		private string transitionScene;
		[SerializeField]
		private string url;

		/// <summary>
		/// The copy is made field by field. Strings are immutable, so the copy can't be changed
		/// through the source object.
		/// </summary>
		public TopMenuBunnerData(TopMenuBunnerData data)
		{
			textureName = data.TextureName;
			url = data.Url;
			transitionScene = data.transitionScene;
		}

		public string Url { get { return url; } }
		public string TransitionScene{ get { return transitionScene; } }
	}

	[Serializable]
	public class TopMenuBunnerDataList
	{
		[SerializeField]
		private List<TopMenuBunnerData> bunnerList;
		public List<TopMenuBunnerData> BunnerList { get { return bunnerList; } }

		public TopMenuBunnerDataList(List<TopMenuBunnerData> bunnerList)
		{
			// The given list is stored as it is, so later changes to it show through BunnerList.
			this.bunnerList = bunnerList;
		}
	}
}
