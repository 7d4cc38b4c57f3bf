/*
 * Drives the mascot's Animators from the states MascotActisStateManager publishes. HIDE fires Out
 * on all animators, then LookIn on the first one after 0.5 s and a sound 1 s after that. SHOW
 * fires LookOut, waits 1.5 s, fires In on all animators, sets OPERABLE and plays a jump sound.
 * SCENECHANGE fires Out only, and the AddTo calls tie every timer to this component's lifetime.
 */
using UnityEngine;
using System;
using System.Linq;
using UniRx;
using UniRx.Triggers;

namespace General.MascotActis
{
		public class MascotActisAnimatorPresenter : MonoBehaviour
		{
				[SerializeField, Tooltip ("あくてぃすのAnimatorリスト")]
				Animator[] animators;

				CanvasGroup canvasGroup;

				readonly string outAnimationTriggerName = "Out";
				readonly string inAnimationTriggerName = "In";

				[RangeAttribute (0, 10)]
				[Tooltip ("フェード時間")]
				[SerializeField]
				float fadeDuration = 1.0f;
				[Tooltip ("復帰までの時間(秒)")]
				[RangeAttribute (0, 10)]
				[SerializeField]
				int resumeTime = 5;

				void Start ()
				{
						canvasGroup = GetComponent<CanvasGroup> ();
						var stateManager = SingletonMonoBehaviour<MascotActisStateManager>.Instance;
						// States other than these three, including OPERABLE set by ShowAnimation,
						// are ignored here.
						stateManager.StateChangeAsObservable ().Subscribe (state => {
								switch (state) {
								case MascotActisStateManager.ACTIS_STATE.SCENECHANGE:
										DestroyAnimation ();
										break;
								case MascotActisStateManager.ACTIS_STATE.HIDE:
										HideAnimation ();
										break;
								case MascotActisStateManager.ACTIS_STATE.SHOW:
										LookOutAnimation ();
										break;
								default:
										break;
								}
						}).AddTo (this);
				}

				void SetTrigger (string triggerName)
				{
						// Sends the same trigger to every animator in the array.
						animators.ForEach (animator => {
								animator.SetTrigger (triggerName);
						});
				}

				void HideAnimation ()
				{
						SetTrigger (outAnimationTriggerName);

						Observable.Timer (TimeSpan.FromSeconds (0.5)).Take (1).Subscribe (_ => {
								// Only the first animator receives LookIn, so the array needs at
								// least one element.
								animators [0].SetTrigger ("LookIn");

								Observable.Timer (TimeSpan.FromSeconds (1)).Take (1).Subscribe (__ => {
										SingletonMonoBehaviour<SEManager<MenuSEManager.CueId>>.Instance.Play (MenuSEManager.CueId.kSelectSummitShowdown);
								}).AddTo (this);
						}).AddTo (this);
				}

				void LookOutAnimation ()
				{
						animators [0].SetTrigger ("LookOut");

						//あくてぃすが登場する時間まで待って。
						Observable.Timer (TimeSpan.FromSeconds (1.5)).Take (1).Subscribe (_ => {
								ShowAnimation ();
						}).AddTo (this);
				}

				void ShowAnimation ()
				{
						SetTrigger (inAnimationTriggerName);
						// Publishing OPERABLE re-enters the subscription in Start, which ignores
						// that state.
						SingletonMonoBehaviour<MascotActisStateManager>.Instance.StateChange (MascotActisStateManager.ACTIS_STATE.OPERABLE);
						SingletonMonoBehaviour<SEManager<CommonSEManager.CueId>>.Instance.Play (CommonSEManager.CueId.kActisJumpEffect);
				}

				void DestroyAnimation ()
				{
						SetTrigger (outAnimationTriggerName);
				}
		}
}
