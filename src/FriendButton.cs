/*
 * Drives a Unity button that opens the Friend scene when tapped and switches its sprites to a
 * notice version while friend battle requests are waiting. In replay mode it hides itself and sets
 * nothing up. A static flag, Friend.FriendListDefine.isButtonOpen, blocks further taps once one
 * has started the scene load, and it is cleared again when the button is destroyed. Every
 * subscription is bound to this component's lifetime through AddTo.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using General;
using TopMenu;
using Alralin.Modules.Friend.Data;
using Alralin.Modules.Managers;

public class FriendButton : MonoBehaviour
{
    public static bool IsOpen = false;

    /// <summary>
    /// Atlas that holds all four sprite names below.
    /// </summary>
    private readonly string texturePath = "Textures/Common/atlas_commonUI_00/atlas_commonUI_00.png";
    private readonly string friendNormalSpriteName = "button_friend_Normal";
    private readonly string friendPressSpriteName = "button_friend_Pressed";
    private readonly string friendNoticeNormalSpriteName = "button_Friend_notice_Nomal";
    private readonly string friendNoticePressSpriteName = "button_Friend_notice_Pressed";

    private void Start()
    {
		// Returns before any subscription, so a hidden replay button never loads sprites or sets
		// the shared flag.
		if (GameDataManager.Instance.BattleData.BattlePlayerMode == BattleData.eBattlePlayerMode.REPLAY)
		{
			base.gameObject.SetActive(false);
			return;
		}

        var button = this.GetComponent<Button>();
        // Taps are dropped while another open is pending, while a fade is still running, or while
        // a scene is loading, so the Friend scene cannot be loaded twice.
        button.OnClickAsObservable()
            .Where(_ =>
                !Friend.FriendListDefine.isButtonOpen &&
                FadeManager.Instance.IsFadeClear() &&
                !SceneLoadManager.Instance.isLoading)
            .Subscribe(_ =>
            {
                // 画面遷移時に強制的にタップ判定を外す
                if (CurrentSceneManager.Instance.ActiveScene == "topmenu")
                {
                    TopMenuTutorialManager.Instance.Mask.blocksRaycasts = false;
                }
                // Set before the load starts so that repeat taps fail the filter above until the
                // destroy handler clears the flag.
                Friend.FriendListDefine.isButtonOpen = true;

                // 画面遷移
                AssetLoader.Instance.LoadScene("Friend", true)
                    .Subscribe()
                    .AddTo(this);

            }).AddTo(this);

        // Polls the request count every frame and emits only when it changes, so the sprites are
        // replaced once per change and not every frame.
        FriendManager.Instance.FriendBattleRequestReceived
            .ObserveEveryValueChanged(reived => reived.Count)
            .Subscribe(received =>
            {
                if (received > 0)
                {
                    // WhenAll returns the results in source order, so images[0] is the normal
                    // sprite and images[1] is the pressed one.
                    Observable.WhenAll(
                        TextureAtlasManager.Instance.LoadSpriteAsObservable(texturePath, friendNoticeNormalSpriteName),
                        TextureAtlasManager.Instance.LoadSpriteAsObservable(texturePath, friendNoticePressSpriteName))
                        .Subscribe(images =>
                        {
                            button.image.sprite = images[0];
                            // A new SpriteState sets only the pressed sprite, so any other state
                            // sprites previously set on the button are cleared.
                            button.spriteState = new SpriteState() { pressedSprite = images[1] };
                        }).AddTo(this);
                }
                else
                {
                    Observable.WhenAll(
                        TextureAtlasManager.Instance.LoadSpriteAsObservable(texturePath, friendNormalSpriteName),
                        TextureAtlasManager.Instance.LoadSpriteAsObservable(texturePath, friendPressSpriteName))
                        .Subscribe(images =>
                        {
                            button.image.sprite = images[0];
                            button.spriteState = new SpriteState() { pressedSprite = images[1] };
                        }).AddTo(this);
                }
            }).AddTo(this);

        // ボタン破棄時フラグ初期化
        this.gameObject.OnDestroyAsObservable()
            .Subscribe(_ => Friend.FriendListDefine.isButtonOpen = false)
            .AddTo(this);
    }
}
