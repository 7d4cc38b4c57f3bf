/*
 * Sets an info row's text and, when an icon name is given, its icon sprite from the info atlas.
 */
using System.Collections;
using General;
using UnityEngine;
using UnityEngine.UI;

namespace TopMenu
{
	public class InfoWithIconElement : MonoBehaviour
	{
		[SerializeField]
		private Image iconImage;
		[SerializeField]
		private Text infoText;

		public IEnumerator Initialize(TopMenuInfoData data)
		{
			infoText.text = data.text;

			// With an empty icon name the image keeps whatever sprite it already had.
			if (data.iconName == string.Empty) yield break;
			var sprite = TextureAtlasManager.Instance.GetSprite(TopMenuDefine.infoTextureAtlasPath, data.iconName);
			iconImage.sprite = sprite;
			yield break;
		}
	}
}
