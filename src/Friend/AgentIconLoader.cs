/*
 * Loads the upper and lower halves of an agent portrait through the texture atlas manager and
 * shows them in two images. SetAgent builds both paths from the ID, waits for both loads and
 * assigns them in order. SetDefault clears both images.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using General;

namespace Friend
{
	public class AgentIconLoader : MonoBehaviour
	{
		// エージェント画像上
		[SerializeField] Image upImage;
		// エージェント画像下
		[SerializeField] Image downImage;

		public IObservable<Unit> SetAgent(string avatorID)
		{
			// The ID gets a leading zero, so ID "12" produces the folder and file stem "012".
			var round = string.Format("0{0}", avatorID);
			var path0 = string.Format("Textures/Charactor/player_info/{0}/player_info_{0}_00_00_u.png", round);
			var path1 = string.Format("Textures/Charactor/player_info/{0}/player_info_{0}_00_00_d.png", round);

			return Observable.WhenAll(
				TextureAtlasManager.Instance.LoadSpriteAsObservable(path0, "player_info_u"),
				TextureAtlasManager.Instance.LoadSpriteAsObservable(path1, "player_info_d")
			).Select(sprites =>
			   {
				   // WhenAll returns results in argument order, so index 0 is the upper sprite and
				   // index 1 is the lower one.
				   upImage.sprite = sprites[0];
				   downImage.sprite = sprites[1];
				   return Unit.Default;
			   });
		}

		public void SetDefault()
		{
			this.upImage.sprite = null;
			this.downImage.sprite = null;
		}
	}
}
