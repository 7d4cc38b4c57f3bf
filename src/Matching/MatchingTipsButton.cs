/*
 * Loads the left and right halves of a tips image into two Image components, then wires the
 * attached Button to a caller-supplied callback. Initialize first requests both halves in parallel
 * under a dummy sprite name and waits for both. It then retries any half whose sprite is still
 * null under an Id-specific name. LoadTips is the shared loader that writes a sprite into the
 * given Image. The click subscription is made even when data is null.
 */
using System;
using System.Collections;
using Alralin.Modules.Managers;
using General;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Matching
{
	public class MatchingTipsButton : MonoBehaviour
	{
        [SerializeField,Tooltip("TIPS画像（左）")]
		private Image m_TipsImageLeft = null;
        [SerializeField,Tooltip("TIPS画像（右）")]
		private Image m_TipsImageRight = null;

		public IEnumerator Initialize( TipsData data, Action OnClick )
        {
            if (null != data)
            {
                //カード背景
                string path_l = string.Format(MatchingDefine.TEXTURE_PATH_TIPS, data.Id.ToString("000"), "L") + ".png";
                string name_l = string.Format(MatchingDefine.TEXTURE_NAME_DUMMY_TIPS, "L");
                // As with the left half, the Id is zero-padded to three digits (Id 7 gives "007"),
                // and "R" selects this half; both paths are reused by the fallback loads below.
                string path_r = string.Format(MatchingDefine.TEXTURE_PATH_TIPS, data.Id.ToString("000"), "R") + ".png";
                string name_r = string.Format(MatchingDefine.TEXTURE_NAME_DUMMY_TIPS, "R");
                // Merge runs both loads concurrently, and StartAsCoroutine yields until both have
                // completed.
                yield return Observable.Merge
                    (
                        Observable.FromCoroutine( () => LoadTips(path_l, name_l, m_TipsImageLeft) ),
                        Observable.FromCoroutine( () => LoadTips(path_r, name_r, m_TipsImageRight) )
                    ).StartAsCoroutine();

                //デフォルト画像は暫定的
                if ( m_TipsImageLeft.sprite == null )
                {
                    // The fallback runs only when the dummy-name load left no sprite; it keeps
                    // path_l and swaps in a name built from the Id.
                    name_l = string.Format(MatchingDefine.TEXTURE_NAME_TIPS, data.Id.ToString("000"), "L");
                    yield return Observable.FromCoroutine( () => LoadTips(path_l, name_l, m_TipsImageLeft) ).StartAsCoroutine();
                }
                //デフォルト画像は暫定的
                if ( m_TipsImageRight.sprite == null )
                {
                    name_r = string.Format(MatchingDefine.TEXTURE_NAME_TIPS, data.Id.ToString("000"), "R");
                    yield return Observable.FromCoroutine( () => LoadTips(path_r, name_r, m_TipsImageRight) ).StartAsCoroutine();
                }
            }
            // AddTo(this) ends the subscription with this component, so each Initialize call adds
            // one click handler.
            GetComponent<Button>().OnClickAsObservable().Subscribe(_ =>
            {
                OnClick();
            }).AddTo(this);
        }

        private IEnumerator LoadTips( string i_Path, string i_Name, Image i_Image )
        {
            // The Image is written only when the observable delivers a sprite; Initialize checks
            // for a null sprite afterwards to decide on its fallback.
            yield return TextureAtlasManager.Instance.LoadSpriteAsObservable( i_Path, i_Name )
                .StartAsCoroutine( sprite => { i_Image.sprite = sprite; } );
        }
	}
}
