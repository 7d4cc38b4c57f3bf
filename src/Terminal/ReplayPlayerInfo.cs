/*
 * Draws one player's panel, either in a replay list row or in the replay detail view, and from the
 * detail view starts replay playback or deck viewing. Both setup methods load sprites and
 * materials through DeckEditHelper observables tied to this object's lifetime, set the name and
 * rank, and rebuild the card-color bar through SetColorBar. Only the detail setup stores the
 * replay and turn that OnClickReplayStart needs later. Each button handler opens a yes/no dialog
 * and fades out. Playback then records mission progress, prepares the battle data for replay and
 * loads the BattleSetup scene; deck viewing hands the stored index to ReplayController.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using Alralin.Modules.MatchMaking.Data;
using Alralin.Modules.Game.Results;
using DeckEdit;
using Battle;
using Alralin.Modules.StaticData.Types;
using General;
using UnityEngine.EventSystems;
using System;
using UniRx;
using Alralin.Modules.Data.interfaces;
using Mission;
using Alralin.Modules.Managers;
using Battle.Network;

namespace Terminal
{
    public class ReplayPlayerInfo : MonoBehaviour
    {
        [SerializeField]
        [Tooltip("エージェントアイコン")]
        Image m_AgentIcon;
        [SerializeField]
        [Tooltip("下地")]
        Image m_Base;
        [SerializeField]
        [Tooltip("勝敗")]
        Image m_Result;
        [SerializeField]
        [Tooltip("プレイヤー名")]
        Text m_UserName;
        [SerializeField]
        [Tooltip("ランクタグ")]
        GameObject m_RankTag;
        [SerializeField]
        [Tooltip("順番")]
        Image m_Order;
        [SerializeField]
        [Tooltip("DOB")]
        Image m_DOB;
        [SerializeField]
        [Tooltip("属性割合バー")]
        GameObject m_Bar;
        [SerializeField]
        [Tooltip("デッキ編集ボタン")]
        Button m_BtnDeck;
        [SerializeField]
        [Tooltip("リプレイ開始ボタン")]
        Button m_BtnStart;
        [SerializeField]
        [Tooltip("色バー")]
        GameObject m_ColorBar;


        /// <summary>
        /// Player position from the caller (0 or 1 in a list row); it selects the list result
        /// sprites and is passed to OnClickDeckView.
        /// </summary>
        int m_Index;

        /// <summary>
        /// リプレイ情報
        /// </summary>
        IReplay m_Replay;
        /// <summary>
        /// Turn this player took in the match; OnClickReplayStart turns it into the viewpoint flag
        /// for the replay data.
        /// </summary>
        Turn m_Turn;

        /// <summary>
        /// 対戦結果画面からパラメータ設定
        /// 再生ボタンあり
        /// デッキ画面遷移可
        /// </summary>
        public void SetParam_Detail(IReplay i_Replay, PlayerData i_Player, GameResult i_Result, Turn i_Turn, int i_Index)
        {
            m_Index = i_Index;
            m_Replay = i_Replay;
            m_Turn = i_Turn;

            int avatarId = i_Player.Deck.JokerId;
            // Result sprite arrays are indexed 0 for a win and 1 for a loss.
            int rslt = i_Result.Won ? 0 : 1;
            // DobRank is inserted into a name pattern to build the rank sprite name.
            string dobRank = string.Format(TerminalDefine.SPRITE_NAME_REPLAY_DECK_RANK_BASE, i_Player.Deck.DobRank);

            // 下地設定
            DeckEditHelper.LoadSpriteAsObservable(TerminalDefine.TEXTURE_PATH_REPLAY, TerminalDefine.SPRITE_NAME_REPLAY_BASE[(int)i_Turn]).Subscribe(sprite =>
            {
                // The backing sprite is picked by turn, so (int)i_Turn must be a valid index into
                // SPRITE_NAME_REPLAY_BASE; each AddTo(this) disposes its load if this object is
                // destroyed first.
                m_Base.sprite = sprite;
            }).AddTo(this);
            // 勝敗設定
            DeckEditHelper.LoadSpriteAsObservable(TerminalDefine.TEXTURE_PATH_REPLAY, TerminalDefine.SPRITE_NAME_REPLAY_DETAIL_RESULT[rslt]).Subscribe(sprite =>
            {
                m_Result.sprite = sprite;
            }).AddTo(this);
            // 順番設定
            DeckEditHelper.LoadSpriteAsObservable(TerminalDefine.TEXTURE_PATH_REPLAY, TerminalDefine.SPRITE_NAME_REPLAY_ORDER[(int)i_Turn]).Subscribe(sprite =>
            {
                m_Order.sprite = sprite;
            }).AddTo(this);
            // dob
            DeckEditHelper.LoadSpriteAsObservable(TerminalDefine.TEXTURE_PATH_REPLAY, dobRank).Subscribe(sprite =>
            {
                m_DOB.sprite = sprite;
            }).AddTo(this);
            // The icon stays hidden until the material and then the sprite have both loaded, so no
            // half-loaded portrait appears.
            m_AgentIcon.gameObject.SetActive(false);
            DeckEditHelper.LoadMaterialAsObservable(TerminalUtility.GetBustupFilePath_Replay(avatarId)).Subscribe(material =>
            {
                m_AgentIcon.material = material;
                // The sprite load starts only after the material arrives, and both use the same
                // bust-up path for this agent.
                DeckEditHelper.LoadSpriteAsObservable(TerminalUtility.GetBustupFilePath_Replay(avatarId), TerminalUtility.GetBustupFileName_Replay(avatarId)).Subscribe(sprite =>
                {
                    m_AgentIcon.gameObject.SetActive(true);
                    m_AgentIcon.sprite = sprite;
                }).AddTo(this);
            }).AddTo(this);
            // ユーザー名設定
            m_UserName.text = i_Player.Name;
            // ランク設定
            foreach (Transform t in m_RankTag.transform)
            {
                // Removes the previous rank tag children before SetRank adds a new one, so
                // repeated setup does not stack tags.
                GameObject.Destroy(t.gameObject);
            }
            General.RankPrefabManger.SetRank(m_RankTag, i_Player.Stats.Rank);
            // カード色比率
            foreach (Transform t in m_Bar.transform)
            {
                GameObject.Destroy(t.gameObject);
            }
            // Maps each card color to its card count in the deck; each entry adds one bar segment
            // through SetColorBar.
            Dictionary<CardColor, int> structureDic = TerminalUtility.GetCardStructureDictionay(i_Player.Deck);
            foreach (var v in structureDic)
            {
                Color c = DeckEditDefine.GetCardElementColor(v.Key);
                SetColorBar(v.Value, c);
            }

            // The start button is optional in the prefab; when present it is enabled here, while
            // the list setup hides it.
            if (m_BtnStart != null)
            {
                m_BtnStart.interactable = true;
            }
        }

        /// <summary>
        /// リストからパラメータ設定
        /// 再生ボタンなし
        /// デッキ画面遷移不可
        /// </summary>
        public void SetParam_List(PlayerData i_Player, GameResult i_Result, Turn i_Turn, int i_Index)
        {
            // Only the position is stored here; m_Replay and m_Turn keep their earlier values, so
            // a list panel has no replay of its own to play.
            m_Index = i_Index;

            int avatarId = i_Player.Deck.JokerId;
            int rslt = i_Result.Won ? 0 : 1;
            string dobRank = string.Format(TerminalDefine.SPRITE_NAME_REPLAY_DECK_RANK_BASE, i_Player.Deck.DobRank);
            // 勝敗設定
            DeckEditHelper.LoadSpriteAsObservable(TerminalDefine.TEXTURE_PATH_REPLAY, TerminalDefine.SPRITE_NAME_REPLAY_LIST_RESULT[i_Index][rslt]).Subscribe(sprite =>
            {
                // List result sprites are indexed first by player position and then by outcome,
                // e.g. player 1 losing reads [1][1].
                m_Result.sprite = sprite;
            }).AddTo(this);
            // 順番設定
            DeckEditHelper.LoadSpriteAsObservable(TerminalDefine.TEXTURE_PATH_REPLAY, TerminalDefine.SPRITE_NAME_REPLAY_ORDER[(int)i_Turn]).Subscribe(sprite =>
            {
                m_Order.sprite = sprite;
            }).AddTo(this);
            // dob
            DeckEditHelper.LoadSpriteAsObservable(TerminalDefine.TEXTURE_PATH_REPLAY, dobRank).Subscribe(sprite =>
            {
                m_DOB.sprite = sprite;
            }).AddTo(this);
            // Uses the face-icon assets instead of the bust-up ones, and the icon stays visible
            // while they load.
            DeckEditHelper.LoadMaterialAsObservable(TerminalUtility.GetFaceIconFilePath_Replay(avatarId)).Subscribe(material =>
            {
                m_AgentIcon.material = material;
                DeckEditHelper.LoadSpriteAsObservable(TerminalUtility.GetFaceIconFilePath_Replay(avatarId), TerminalUtility.GetFaceIconFileName_Replay(avatarId)).Subscribe(sprite =>
                {
                    m_AgentIcon.sprite = sprite;
                }).AddTo(this);
            }).AddTo(this);
            // ユーザー名設定
            m_UserName.text = i_Player.Name;
            // ランク設定
            General.RankPrefabManger.SetRank(m_RankTag, i_Player.Stats.Rank);
            // カード色比率
            foreach (Transform t in m_Bar.transform)
            {
                // Removes the old bar segments so the new deck's color ratio replaces them rather
                // than adding to them.
                GameObject.Destroy(t.gameObject);
            }
            Dictionary<CardColor, int> structureDic = TerminalUtility.GetCardStructureDictionay(i_Player.Deck);
            foreach (var v in structureDic)
            {
                Color c = DeckEditDefine.GetCardElementColor(v.Key);
                SetColorBar(v.Value, c);
            }

            // Both buttons are optional; when present they are hidden, so a list panel offers
            // neither playback nor deck view.
            if (m_BtnDeck != null)
            {
                m_BtnDeck.gameObject.SetActive(false);
            }
            if (m_BtnStart != null)
            {
                m_BtnStart.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// カード色比率バー設定
        /// </summary>
        /// <param name="amount">カード枚数</param>
        /// <param name="barColor">バーの色</param>
        void SetColorBar(int amount, Color barColor)
        {
            // バーインスタンス生成
            GameObject inst = UnityEx.CreateAddChild(m_Bar, m_ColorBar, true);
            // Each segment is a new child of m_Bar cloned from the m_ColorBar template and tinted
            // with the card color.
            inst.GetComponent<Image>().color = barColor;
            // バーの長さ調整
            float width = inst.GetComponent<LayoutElement>().preferredWidth;
            // Scales the template's preferred width by amount/40; with a template width of 200 and
            // 10 cards this gives 200 * 0.25 = 50. The float divisor keeps small counts from
            // truncating to zero.
            inst.GetComponent<LayoutElement>().preferredWidth = width * (amount / 40f);
        }

        /// <summary>
        /// リプレイ開始ボタン押下時イベント
        /// </summary>
        public void OnClickReplayStart()
        {
            // リプレイ再生ダイアログ
            CommonDialogSelect dialog = CommonDialogManager.Instance.DialogSelect;
            // The callback is set before Open and checks IsYes, so a no answer closes the dialog
            // without doing anything.
            dialog.SetInfo("リプレイ", "このプレイヤーの視点で\nリプレイを再生しますか？", TextAnchor.MiddleCenter);
            // はい
            dialog.SetAction(null, () =>
            {
                // はいの場合はフェード開始
                if (dialog.IsYes)
                {
                    // The black fade is reset and then run over 0.2 seconds; all replay setup
                    // happens in its completion callback.
                    FadeManager.Instance.SetColor(Color.black);
                    FadeManager.Instance.FadeReset(false);
                    FadeManager.Instance.FadeOut(0.2f, () =>
                    {
                        MissionManager mm = MissionManager.Instance;
                        mm.ResetBattleCounter();

                        // リプレイ再生ミッション加算
                        mm.AddParam("watchReplay", 1, string.Empty);
                        // フレンドとのリプレイならフレンド専用ミッション加算
                        foreach (IFriend friend in FriendManager.Instance.Friends)
                        {
                            // The friend mission is added at most once, for the first friend found
                            // among the replay's players; m_Replay must already be set by
                            // SetParam_Detail.
                            if (m_Replay.Players.Find(player => player.Id == friend.UserId) != null)
                            {
                                mm.AddParam("watchReplay", 1, "friend");
                                break;
                            }
                        }

                        // UpdateMission runs as a coroutine, and the replay setup runs only in its
                        // completion callback, after mission progress has been handled.
                        Observable.FromCoroutine(() => mm.UpdateMission(() =>
                        {
                            // The controller is switched to replay mode first; the replay is then
                            // converted to battle log data, viewed from this player's side when
                            // this player moved first.
                            TerminalController.Instance.ReplayController.SetReplayMode();
                            // リプレイ情報からリプレイデータへ変換
                            BattleLogData data = BattleLogData.IReplayToData(m_Replay, m_Turn == Turn.First);
                            // リプレイモードに変更
                            GameDataManager.Instance.BattleData.BattlePlayerMode = BattleData.eBattlePlayerMode.REPLAY;
                            // バトルモードに変更
                            GameDataManager.Instance.BattleMode = (GameDataManager.eBattleMode)data.InitParam.Mode;
                            // マルチネットワークフラグ無効
                            GameManager.Instance.Cleanup();
                            // Manager state is cleaned up and the network flag turned off so the
                            // battle runs without a live opponent connection.
                            GameManager.Instance.MageNetwork = false;

                            // リプレイデータを設定
                            GameDataManager.Instance.BattleData.ReplayData = data;

                            // 自分・相手フェイクNW起動
                            SinglePlayDummyDataController network = FindObjectOfType<SinglePlayDummyDataController>();
                            network.InitializeSelf();
                            network.InitializeOpponent();

                            // ユーザーデータ更新
                            Turn ownTurnAfter = (Turn)data.InitParam.MyTurn;
                            // The opponent's turn is simply the other of First and Second, taken
                            // from MyTurn in the replay data.
                            Turn opponentTurnAfter = ownTurnAfter == Turn.First ? Turn.Second : Turn.First;

                            // 自分ユーザーデータ
                            BattleUserData.InitParam pramOwn = BattleUserDataController.Instance.UserDataSelf.Param;
                            pramOwn.turn = ownTurnAfter;
                            // Reads the current self Param, replaces only its turn, and
                            // re-initializes with it so the other settings stay as they were.
                            BattleUserDataController.Instance.UserDataSelf.Initialize(pramOwn);

                            // 相手ユーザーデータ
                            BattleUserData.InitParam pramOpponent = BattleUserDataController.Instance.UserDataOpponent.Param;
                            pramOpponent.turn = opponentTurnAfter;
                            // Same step for the opponent, using the opposite turn.
                            BattleUserDataController.Instance.UserDataOpponent.Initialize(pramOpponent);

                            // バトルリプレイモードのシーンへ遷移
                            AssetLoader.Instance.LoadScene("BattleSetup", false)
                            .Subscribe().AddTo(this);
                        }), false).Subscribe().AddTo(this);
                    });
                }
            });
            // ダイアログ表示
            dialog.Open(CommonDialogSelect.ButtonType.YES_NO);
        }

        /// <summary>
        /// デッキ確認ボタン押下時イベント
        /// </summary>
        public void OnClickDeckCheck()
        {
            // デッキ確認ダイアログ
            CommonDialogSelect dialog = CommonDialogManager.Instance.DialogSelect;
            // Same dialog-then-fade pattern as replay playback, but the fade is white.
            dialog.SetInfo("デッキ確認", "このプレイヤーのデッキを確認しますか？", TextAnchor.MiddleCenter);
            // はい
            dialog.SetAction(null, () =>
            {
                // はいの場合はフェード開始
                if (dialog.IsYes)
                {
                    FadeManager.Instance.SetColor(Color.white);
                    FadeManager.Instance.FadeReset(false);
                    FadeManager.Instance.FadeOut(0.2f, () =>
                    {
                        // Passes the stored player position so the controller can show that
                        // player's deck.
                        TerminalController.Instance.ReplayController.OnClickDeckView(m_Index);
                    });
                }
            });
            // ダイアログ表示
            dialog.Open(CommonDialogSelect.ButtonType.YES_NO);
        }
    }
}
