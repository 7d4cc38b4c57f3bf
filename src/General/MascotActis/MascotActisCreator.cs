/*
 * Creates or destroys the mascot under this object as the environment permission flag changes, and
 * does nothing while the deck-edit tutorial is pending. When permission is true and no mascot
 * exists, it loads the data, instantiates the prefab and waits 20 frames. It then sets OPERABLE
 * unless the mascot tutorial is pending, in which case closing the tutorial dialog sets it. It
 * also starts a scene-change exit, toggles visibility through CanvasGroup alpha and manages a
 * tutorial mask.
 */
using UnityEngine;
using System;
using System.Linq;
using UniRx;
using UniRx.Triggers;
using Option;
using DeckEdit;

namespace General.MascotActis
{
		public class MascotActisCreator : MonoBehaviour
		{
				[SerializeField]
				GameObject mascotPrefab;
				[SerializeField]
				GameObject maskForTutorialPrefab;

				GameObject actis;
				GameObject maskForTutorial;

				readonly int showDelayFrame = 20;

				void Start ()
				{
						if (SingletonMonoBehaviour<DeckEditTutorialManager>.Instance.IsHaveTutorial ()) {
								return;
						}
	
						// ObserveEveryValueChanged checks the flag each frame and emits the
						// current value first, then each change.
						SingletonMonoBehaviour<EnviromentManager>.Instance.ObserveEveryValueChanged (instance => instance.PermissionMascotActis)
								.Subscribe (permission => {
				if (permission) {
					if (actis == null) {
						// actis is assigned inside ShowActis's Select, before the 20-frame delay,
						// and Take(1) limits this to one emission.
						ShowActis ().Take (1).DelayFrame (showDelayFrame).Subscribe (_ => {
							if (!MascotActisTutorialManager.HasMascotActisTutorial) {
								SingletonMonoBehaviour<MascotActisStateManager>.Instance.StateChange (MascotActisStateManager.ACTIS_STATE.OPERABLE);
							}
						}).AddTo (this);
					}
				} else {
					if (actis != null) {
						// Once Unity has destroyed it, actis compares equal to null, so a later
						// true permission creates a new mascot.
						Destroy (actis);
					}
				}
			}).AddTo (this);
						// Runs right after subscribing, whatever the permission value.
						ShowTutorial ();
				}

				public IObservable<Unit> ShowActis ()
				{
						// Instantiation happens only when the data observable emits, which is
						// immediate if the data is already loaded.
						return MascotActisDataManager.Instance.SetDataAsObservable ().Select (a => {
								actis = UnityEx.CreateAddChild (gameObject, mascotPrefab);
								return a;
						});
				}

				public void ShowTutorial ()
				{
						if (MascotActisTutorialManager.HasMascotActisTutorial) {
								CommonDialogOK dialog = SingletonMonoBehaviour<CommonDialogManager>.Instance.DialogOK;
								dialog.SetInfo ("おしゃべりあくてぃす", "①私を<color=red>タップ</color>してくれたら、\n どんどんアドバイスをおしゃべりします。\n②<color=red>上スワイプ</color>でかくれちゃいますよ。\n③さよならは…<color=red>オプション</color>からです。");
								dialog.SetAction (null, (() => {
										MascotActisTutorialManager m = new MascotActisTutorialManager ();
										m.CompleteTutorial ();
										SingletonMonoBehaviour<MascotActisStateManager>.Instance.StateChange (MascotActisStateManager.ACTIS_STATE.OPERABLE);
								}));
								dialog.Open (CommonDialogOK.ButtonType.CLOSE);
						}
				}

				public void HideActis ()
				{
						// Only an OPERABLE mascot is sent to SCENECHANGE. In any other state the
						// call does nothing.
						var canChangeScene = SingletonMonoBehaviour<MascotActisStateManager>.Instance.GetState ()
				                                                          == MascotActisStateManager.ACTIS_STATE.OPERABLE;
						if (actis != null && canChangeScene) {
								SingletonMonoBehaviour<MascotActisStateManager>.Instance.StateChange (MascotActisStateManager.ACTIS_STATE.SCENECHANGE);
						}
				}

				public void ChangeActive (bool isActive)
				{
						if (actis != null) {
								// The alpha is set on this object's CanvasGroup, which is the
								// mascot's parent, and only while a mascot exists.
								var canvasGroup = gameObject.GetComponent<CanvasGroup> ();
								if (isActive) {
										canvasGroup.alpha = 1f;
								} else {
										canvasGroup.alpha = 0f;
								}
						}
				}

				public void SetMask (GameObject parent)
				{	
						// Only the latest mask is referenced, so RemoveMask destroys that one.
						maskForTutorial = UnityEx.CreateAddChild (parent, maskForTutorialPrefab);
				}

				public void RemoveMask ()
				{
						Destroy (maskForTutorial);
				}
		}
}
