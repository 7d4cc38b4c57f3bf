/*
 * Shows an event banner as a pair of left and right sprites and acts on a click according to the
 * banner's target. "Title" loads that scene directly, "Web" opens the banner's URL, and any other
 * value fades out and then loads that scene through AssetLoader. Initialize must finish before a
 * click is handled, because the click reads the copied data.
 */
using System.Collections;
using General;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


namespace TopMenu
{
	public class EventBunnerButton : MonoBehaviour, IPointerClickHandler
	{
		[SerializeField]
		private Image eventBunnerL;
		[SerializeField]
		private Image eventBunnerR;

		private TopMenuBunnerData data;

		public IEnumerator Initialize(TopMenuBunnerData _data)
		{
			// The data is copied, so later changes to the caller's object do not reach this
			// button.
			data = new TopMenuBunnerData(_data);

			yield return TextureAtlasManager.Instance.LoadTextureAtlas("Textures/Event_info/" + data.TextureName)
				.Subscribe(sprites =>
				{
					// The atlas order is not assumed: when the first sprite isn't the left one,
					// the pair is swapped. The atlas must hold at least two sprites.
					if (sprites[0].name == "event_bunner_L")
					{
						eventBunnerL.sprite = sprites[0];
						eventBunnerR.sprite = sprites[1];
					}
					else
					{
						eventBunnerL.sprite = sprites[1];
						eventBunnerR.sprite = sprites[0];
					}
				}).AddTo(this);
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			if (data.TransitionScene == "Title")
			{
				SceneManager.LoadScene("Title");
				return;
			}
			else if(data.TransitionScene == "Web")
			{
				Application.OpenURL(data.Url);
			}
			else
			{
				FadeManager.Instance.SetColor(new Color(255, 255, 255, 0));
				FadeManager.Instance.FadeOut(
				0.2f,
				() => SingletonMonoBehaviour<AssetLoader>.Instance.LoadScene(data.TransitionScene)
				.Subscribe().AddTo(this));
			}
		}
	}
}
