/*
 * Drives the in-battle option panel. Initialize subscribes, for this component's lifetime, to the
 * surrender button, the popup toggle button, the close button and the battle's game state, then
 * hands over to the base class. Closing by button, or the battle reaching its result phase, saves
 * the current settings and destroys the panel's parent object.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

using General;
using Battle.Server;

namespace Option
{
    public class BattleOptionController : OptionControllerBase
    {
        [SerializeField]
        private Button surrenderButton;

        [SerializeField]
        private Button temporarilyPopUpSettingButton;

        private bool isTemporarilyPopUpStop = false;

        public override void Initialize()
        {
            // 降参ボタン
            surrenderButton.OnClickAsObservable().Subscribe(_ => {
                CommonDialogSelect dialog = SingletonMonoBehaviour<CommonDialogManager>.Instance.DialogSelect;
                // The action runs when the dialog closes; only a Yes answer disables the option
                // button, removes the panel and sends the surrender with the remaining turn time
                // in centiseconds.
                dialog.SetAction(null, () => {
                    if (dialog.IsYes) {
                        FindObjectOfType<OptionButton>().gameObject.GetComponent<Button>().interactable = false;
                        Destroy(transform.parent.gameObject);
                        BattleServer.Instance.Sender.SendSurrender(SingletonMonoBehaviour<Battle.UITurnEndChecker>.Instance.RemainingCentiSecond);
                    }
                });

                // Before round 3, modes other than CPU and TUTORIAL show an added warning about
                // the reward; otherwise the plain question appears.
                if (BattleServer.Instance.BattleInfo.ProgressInfo.Round < 3) {
                    switch (SingletonMonoBehaviour<GameDataManager>.Instance.BattleMode) {
                        case GameDataManager.eBattleMode.CPU:
                        case GameDataManager.eBattleMode.TUTORIAL:
                            dialog.SetInfo(string.Empty, "敗北宣言しますか？", TextAnchor.MiddleCenter);
                            break;
                        default:
                            dialog.SetInfo(string.Empty, "敗北宣言しますか？\n<color=red>2ラウンド以内にサレンダーした場合、\n報酬のBasic Packは獲得できません。</color>", TextAnchor.MiddleCenter);
                            break;
                    }
                } else {
                    dialog.SetInfo(string.Empty, "敗北宣言しますか？", TextAnchor.MiddleCenter);
                }

                dialog.Open(General.CommonDialogSelect.ButtonType.YES_NO);
                // If the panel is destroyed while the dialog is still shown, the dialog is closed
                // with it.
                this.OnDestroyAsObservable().Where(__ => dialog.gameObject.activeSelf).Subscribe(___ => { dialog.Close(); });
            }).AddTo(this);

            // 一時的にポップアップを邪魔しないようにするボタン
            temporarilyPopUpSettingButton.OnClickAsObservable().Subscribe(_ => {
                isTemporarilyPopUpStop = !isTemporarilyPopUpStop;
                // Half alpha marks the toggle as on, full alpha as off.
                temporarilyPopUpSettingButton.image.color = isTemporarilyPopUpStop ? new Color(1f, 1f, 1f, 0.5f) : new Color(1f, 1f, 1f, 1f);

                // ダイアログ生成
                CommonDialogOK dialog = SingletonMonoBehaviour<CommonDialogManager>.Instance.DialogOK;
                string text = isTemporarilyPopUpStop ? "ポップアップ一時オフに設定しました" : "ポップアップ一時オフを解除しました";
                dialog.SetInfo(string.Empty, text);

                dialog.Open(General.CommonDialogOK.ButtonType.CLOSE);
                this.OnDestroyAsObservable().Where(__ => dialog.gameObject.activeSelf).Subscribe(___ => { dialog.Close(); });
            }).AddTo(this);

            closeButton.OnClickAsObservable().Subscribe(_ => {
                // 音量調整の変化分を保存
                SingletonMonoBehaviour<EnviromentManager>.Instance.Save();
                // Destroys the parent, not just this component, so the whole panel goes away.
                Destroy(transform.parent.gameObject);
            }).AddTo(this);

            // The value is polled every frame; once the game state becomes Result, the panel saves
            // and closes on its own.
            BattleServer.Instance.BattleInfo.ProgressInfo.ObserveEveryValueChanged(info => info.GameState).Where(state => state == Battle.EGamePhase.Result).Subscribe(_ => {
                // 音量調整の変化分を保存
                SingletonMonoBehaviour<EnviromentManager>.Instance.Save();
                Destroy(transform.parent.gameObject);
            }).AddTo(this);
            // Called last, after this class's subscriptions are in place.
            base.Initialize();
        }
    }
}
