/*
 * Turns swipes and taps on the mascot button into state changes and plays a jump sound once when
 * started.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

namespace General.MascotActis
{
		public class MascotActisCharactorPresenter : MonoBehaviour
		{
				[Tooltip ("あくてぃす")]
				[SerializeField]
				Button actis;
				[SerializeField, Tooltip ("スワイプ検知距離")]
				float swipeDistance;

				void Start ()
				{
						MascotActisTouchTrigger.SwipeAsObservable (actis).Subscribe (distance => {
								var state = SingletonMonoBehaviour<MascotActisStateManager>.Instance.GetState ();
								// Only distance.y above the threshold counts as a swipe, and
								// anything else is treated as a tap. With swipeDistance 50, y = 80
								// is a swipe, while y = 10 or y = -80 is a tap.
								if (distance.y > swipeDistance) {
										// A swipe hides the mascot only from OPERABLE; in any
										// other state it just logs.
										if (state == MascotActisStateManager.ACTIS_STATE.OPERABLE) {
												SingletonMonoBehaviour<SEManager<MenuSEManager.CueId>>.Instance.Play (MenuSEManager.CueId.kSelectCharacter);
												SingletonMonoBehaviour<MascotActisStateManager>.Instance.StateChange (MascotActisStateManager.ACTIS_STATE.HIDE);
										}
										Debug.Log ("Swipe");
								} else {
										// A tap moves HIDE to SHOW and OPERABLE to MESSAGESKIP,
										// and leaves other states unchanged.
										if (state == MascotActisStateManager.ACTIS_STATE.HIDE) {
												SingletonMonoBehaviour<MascotActisStateManager>.Instance.StateChange (MascotActisStateManager.ACTIS_STATE.SHOW);
										} else if (state == MascotActisStateManager.ACTIS_STATE.OPERABLE) {
												SingletonMonoBehaviour<MascotActisStateManager>.Instance.StateChange (MascotActisStateManager.ACTIS_STATE.MESSAGESKIP);
										}
										Debug.Log ("Click");
								}
						}).AddTo (this);

						SingletonMonoBehaviour<SEManager<CommonSEManager.CueId>>.Instance.Play (CommonSEManager.CueId.kActisJumpEffect);
				}
		}
}
