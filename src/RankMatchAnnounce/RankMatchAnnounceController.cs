/*
 * Runs the ranked-season scene: it requests the season result from RankingManager behind a loading
 * window, then takes one of two paths. With a reward, it plays the rank reward animation and the
 * reward dialog, possibly followed by the mission dialog, and fades out to TopMenu. Without one,
 * it shows the current season's period, AP, rank and days left unless PlayerPrefs says it was
 * already seen, then waits for a tap, stores the time and fades out to TopMenu. m_schedule and
 * m_scheduleNext are set only on the no-reward path, and IsDoneRankMatchAnnounce, GetLimitDays and
 * RankMatchAnnounce read them, so those must run after that assignment.
 */
using UnityEngine;
using Alralin.Modules.Managers;
using Alralin.Modules.Data;
using System;
using DG.Tweening;
using UnityEngine.UI;
using Reward;
using General;
using UniRx;
using UnityEngine.Events;
using Alralin.Modules.Data.interfaces;
using Mission;
using UniRx.Triggers;

namespace RankMatchAnnounce
{
    public class RankMatchAnnounceController : MonoBehaviour
    {
        /** UI定義用のUIManager */
        [SerializeField, Tooltip("UI")]
        RankMatchAnnounceUIManager m_ui;
        /** 報酬データ */
        RewardInfo m_reward;
        /** シーズン終了情報 */
        ISeasonReward m_seasonReward;

        /** タップ管理用ハンドル */
        IDisposable m_tap;

        /** ランク情報：今回 */
        IRankingSchedule m_schedule;
        /** ランク情報：次回 */
        IRankingSchedule m_scheduleNext;

        /// <summary>
        /// [Method] 初回処理
        /// </summary>
        void Start()
        {
            // AddTo binds the coroutine's subscription to this component, so it is disposed along
            // with it; the empty handler is only there so that subscribing starts the coroutine.
            Observable.FromCoroutine(() => Initialize())
                .Subscribe(_ => {})
                    .AddTo(this);
        }

        /// <summary>
        /// [Method] 初期化処理
        /// </summary>
        /// <returns>The initialize.</returns>
        System.Collections.IEnumerator Initialize()
        {
            // The loading window stays open while the request is pending and is closed below on
            // both the success and the error path.
            SingletonMonoBehaviour<LoadingWindowManager>.Instance.Open(LoadingWindowManager.OpenType.CONNECTING);
            // ランキング報酬情報取得
            bool finished = false;
            Exception ex = null;
            // Both are cleared before the request; m_reward staying null (no reward in the result,
            // or an error) is what later selects the announcement path.
            m_reward = null;
            m_seasonReward = null;
            RankingManager.Instance.GetSeasonRewards((result, error) => {
                if (error != null)
                {
                    // On error the message is logged and m_seasonReward stays null; the check
                    // after the wait then ends the coroutine.
                    SingletonMonoBehaviour<ErrorLogging>.Instance.OnNetworkErrorFromErrorList(error.Message);
                }
                else
                {
                    m_seasonReward = result;
                    // 報酬の有り無し
                    if (result.Reward != null)
                    {
                        m_reward = new RewardInfo(result.Reward);
                    }
                }
                // finished is set on every outcome so the wait loop always ends once the callback
                // runs, and ex keeps the error for the check after the loop.
                finished = true;
                ex = error;
            });
            // Polls once per frame until the callback has run.
            while (!finished)
            {
                yield return null;
            }

            SingletonMonoBehaviour<LoadingWindowManager>.Instance.Close();

            // エラー処理
            if (ex != null)
            {
                // After an error nothing else is shown: no BGM, no tap handler and no scene
                // change.
                yield break;
            }

            // 報酬が無ければランキング情報を出す
            if (m_reward == null)
            {
                // ランキング情報
                m_schedule = RankingManager.Instance.CurrentSeason;
                // The next season's start, minus one second, serves as the end of the current
                // period in the display text, the seen check and the day count.
                m_scheduleNext = RankingManager.Instance.NextSeason;

                // もう詳細を見た？
                if (IsDoneRankMatchAnnounce())
                {
                    // Already seen this season (or today, near the season's end): go straight to
                    // TopMenu without playing BGM.
                    GotoTopMenu();
                    yield break;
                }

                SoundObjectManager.Instance.PlayBGM(RankMatchAnnounceDefine.BGM_RANK_MATCH_ANNOUNCE, true);

                // The tap handler is installed only after RankMatchAnnounce has loaded the
                // background and finished fading in, so taps before that are ignored.
                Observable.FromCoroutine(() => RankMatchAnnounce())
                    .Subscribe(_ =>
                    {
                        // タップどこでもいいよ管理
                        m_tap = this.UpdateAsObservable().Where(__ => Input.GetMouseButtonUp(0)).Subscribe(___ =>
                        {
                            SingletonMonoBehaviour<SEManager<CommonSEManager.CueId>>.Instance.Play(CommonSEManager.CueId.kDecide);
                            // Stores the current minute so IsDoneRankMatchAnnounce can skip the
                            // announcement next time.
                            SaveRankMatchAnnounce();
                            // Disposing before the fade stops further taps from starting a second
                            // fade and scene load.
                            m_tap.Dispose();
                            Observable.FromCoroutine(() => FadeOut()).Subscribe(____ => GotoTopMenu()).AddTo(this);
                        }).AddTo(this);
                    }).AddTo(this);
            }
            else
            {
                // 報酬表示
                SoundObjectManager.Instance.PlayBGM(RankMatchAnnounceDefine.BGM_RANK_MATCH_ANNOUNCE, true);
                // This path does not navigate by itself; the scene change starts from the dialog
                // callbacks set up in RankReward.
                Observable.FromCoroutine(() => RankReward())
                    .Subscribe(_=>
                        {
                        }).AddTo(this);
            }
        }

        /// <summary>
        /// [Method] ランク報酬処理
        /// </summary>
        /// <returns>The reward.</returns>
        System.Collections.IEnumerator RankReward()
        {
            // ランキング情報を消しておく
            RankMatchAnnounceInfo info = m_ui.GetRankMatchAnnounceInfo();
            // The announcement panel, its days-left counter and the tap prompt are hidden because
            // this path shows the reward animation and dialog instead.
            info.SetVisibleInfomation(false);
            info.SetVisibleLimit(false);
            GameObject touch = m_ui.GetTouchScreen();
            if (touch != null)
            {
                touch.SetActive(false);
            }

            // The season's background is loaded before the fade-in so it is already in place when
            // the screen is revealed.
            yield return StartCoroutine(info.SetBg(m_seasonReward.Details.BackgroundId));
            yield return FadeIn();

            // 報酬オブジェクト取得
            RankReward reward = m_ui.GetRankReward();

            SingletonMonoBehaviour<SEManager<MenuSEManager.CueId>>.Instance.Play(MenuSEManager.CueId.kRankReward);
            //  再生(セットした報酬ランク or 最新のランク)
            if(m_seasonReward.Details.rewardRankId > 0)
            {
                // A rewardRankId above 0 selects that rank; 0 or a negative value falls back to
                // the user's current rank, e.g. rewardRankId 0 with User.Rank 5 animates rank 5.
                reward.PlayAnim(m_seasonReward.Details.rewardRankId);
            }
            else
            {
                reward.PlayAnim(UserDataManager.Instance.User.Rank);
            }
            // アニメ終了まで
            while (!reward.IsAnimEnd())
            {
                // Waits frame by frame until the animator reports the reward animation has ended;
                // StopAnim then hides it.
                yield return null;
            }
            reward.StopAnim();

            // Half-second pause between the end of the animation and the reward dialog.
            yield return new WaitForSeconds(0.5f);

            // 報酬獲得ダイアログ
            CommonDialogReward d = SingletonMonoBehaviour<CommonDialogManager>.Instance.DialogReward;
            // The title fills TEXT_AP_RANKING_REWARD_TITLE with the season name, and the item list
            // comes from the RewardInfo built in Initialize; this method is reached only when
            // m_reward is non-null.
            d.SetInfo(string.Format(RankMatchAnnounceDefine.TEXT_AP_RANKING_REWARD_TITLE, m_seasonReward.Details.Name), m_reward.ItemInfoList);

            // The second action runs when the dialog is dismissed and decides what follows: the
            // mission dialog if a mission is complete, otherwise a fade-out to TopMenu.
            d.SetAction(null, () => {
                // 次は、ミッションクリア！
                if(SingletonMonoBehaviour<MissionManager>.Instance.IsCompletedMission())
                {
                    MissionDialogController standby = SingletonMonoBehaviour<CommonDialogManager>.Instance.DialogMission;
                    standby.SetAction(null, () => {
                        Observable.FromCoroutine(() => FadeOut()).Subscribe(_ => GotoTopMenu()).AddTo(this);
                    });

                    standby.OpenMissionWindow();
                    // Returning here leaves the fade and scene load to the mission dialog's
                    // action, so they start only once.
                    return;
                }

                Observable.FromCoroutine(() => FadeOut()).Subscribe(_ => GotoTopMenu()).AddTo(this);
            });

            // The coroutine ends after opening the dialog; everything after it is driven by the
            // callbacks.
            d.Open();
        }

        /// <summary>
        /// [Method] ランクマッチ開始コルーチン
        /// </summary>
        /// <returns>The match start.</returns>
        System.Collections.IEnumerator RankMatchAnnounce()
        {
            // エージェントランクのランク情報
            IUser user = UserDataManager.Instance.User;
            RankMatchAnnounceInfo info = m_ui.GetRankMatchAnnounceInfo();

            GameObject touch = m_ui.GetTouchScreen();
            if (touch != null)
            {
                // The tap prompt is shown on this path, while RankReward hides it.
                touch.SetActive(true);
            }

            yield return StartCoroutine(info.SetBg(m_schedule.BackgroundId));
            // The period runs from StartAt to one second before the next season starts, so with
            // the next season starting at 00:00 the end shows as 23:59 of the day before. AP is
            // formatted with thousands separators, and GetLimitDays supplies the days-left
            // counter.
            info.SetRankingMatchAnnounceInfo(m_schedule.Name,
                                             RankMatchAnnounceDefine.TEXT_AP_RANKING_PERIOD_TITLE,
                                             string.Format(RankMatchAnnounceDefine.TEXT_AP_RANKING_PERIOD, m_schedule.StartAt, m_scheduleNext.StartAt.AddSeconds(-1)),
                                             RankMatchAnnounceDefine.TEXT_AP_RANKING_AP_TITLE,
                                             string.Format(RankMatchAnnounceDefine.TEXT_AP_RANKING_AP_VALUE, user.Ap),
                                             user.Rank, GetLimitDays()
            );
            // The panel is made visible before the fade-in, so it is revealed together with the
            // background.
            info.SetVisibleInfomation(true);
            yield return FadeIn();
        }

        /// <summary>
        /// [Method] トップメニューに戻る
        /// </summary>
        void GotoTopMenu()
        {
            // Loads the TopMenu scene; the subscription is bound to this component with AddTo.
            SingletonMonoBehaviour<AssetLoader>.Instance.LoadScene("TopMenu", false).Subscribe(_ => { }).AddTo(this);
        }


        /// <summary>
        /// [Method] フェード
        /// </summary>
        /// <returns>The out.</returns>
        System.Collections.IEnumerator FadeOut()
        {
            // Starts a 0.2-second fade-out and yields each frame until FadeManager reports it has
            // finished; callers chain GotoTopMenu on completion.
            SingletonMonoBehaviour<FadeManager>.Instance.FadeOut(0.2f);
            while (!SingletonMonoBehaviour<FadeManager>.Instance.IsFadeEnd())
            {
                yield return null;
            }
        }
        /// <summary>
        /// [Method] フェードイン
        /// </summary>
        /// <returns>The in.</returns>
        System.Collections.IEnumerator FadeIn()
        {
            // The fade colour is set to black before fading in over 0.2 seconds.
            SingletonMonoBehaviour<FadeManager>.Instance.SetColor(Color.black);
            SingletonMonoBehaviour<FadeManager>.Instance.FadeIn(0.2f);
            while (!SingletonMonoBehaviour<FadeManager>.Instance.IsFadeEnd())
            {
                yield return null;
            }
        }

        /// <summary>
        /// [Method] ランクマッチアナウンスセーブ
        /// </summary>
        void SaveRankMatchAnnounce()
        {
            /**
             * 一旦年から分まで保存
             * 一日何回もするもんではない
             */
            DateTime now = DateTime.Now;
            // Minute precision with the invariant culture gives five '/'-separated numeric fields,
            // the layout that IsDoneRankMatchAnnounce splits and parses back.
            string dt = now.ToString("yyyy/MM/dd/HH/mm", System.Globalization.CultureInfo.InvariantCulture);

            PlayerPrefs.SetString(RankMatchAnnounceDefine.KEY_RANK_MATCH_ANNNOUNCE, dt);
        }

        /// <summary>
        /// [Method] すでにランクマッチのお知らせを見たか否か
        /// </summary>
        /// <returns><c>true</c> if this instance is done rank match announce; otherwise, <c>false</c>.</returns>
        bool IsDoneRankMatchAnnounce()
        {
            string dtStr = PlayerPrefs.GetString(RankMatchAnnounceDefine.KEY_RANK_MATCH_ANNNOUNCE, string.Empty);
            // Nothing saved yet means the announcement has not been seen.
            if (dtStr == string.Empty)
            {
                return false;
            }

            char[] seps = new char[] { '/' };
            string[] tmps = dtStr.Split(seps);
            if (tmps.Length < 5)
            {
                return false;
            }
            // Rebuilds the saved minute with seconds set to zero; a value with fewer than five
            // fields counts as unseen, and a malformed field throws from int.Parse.
            DateTime dt = new DateTime(int.Parse(tmps[0]), int.Parse(tmps[1]), int.Parse(tmps[2]), int.Parse(tmps[3]), int.Parse(tmps[4]), 0);

            // The saved time counts only if it lies within the current season, from StartAt to one
            // second before the next start; a save from an earlier season gives a negative diff,
            // and the announcement shows again.
            TimeSpan diff = dt - m_schedule.StartAt;
            TimeSpan diffNext = m_scheduleNext.StartAt.AddSeconds(-1) - dt;

            // マイナスなら終わり(次回のお知らせを表示)
            if(diff.Ticks < 0)
            {
                return false;
            }

            if(diffNext.Ticks < 0)
            {
                return false;
            }


            // In a season's last days the seen mark lasts only for the calendar day: with
            // GetLimitDays at 3 and a save from yesterday this returns false, while with 7 or more
            // days left one view per season is enough.
            int limitdays = GetLimitDays();

            // 残り7日未満の時は、1日一回は表示する
            if(limitdays < 7)
            {
                DateTime now = DateTime.Now;
                if (dt.Year != now.Year || dt.Month != now.Month || dt.Day != now.Day)
                {
                    return false;
                }
            }

            return true;
        }

        int GetLimitDays()
        {
            DateTime start = m_schedule.StartAt;
            // The end is one second before the next season starts, the same bound used for the
            // period text.
            DateTime end = m_scheduleNext.StartAt.AddSeconds(-1);

            TimeSpan diffStart = DateTime.Now - start;
            TimeSpan diffEnd = end - DateTime.Now;

            // -1 is returned when now is before the start or after the end;
            // SetRankingMatchAnnounceInfo hides the counter for any value of 0 or less.
            int ret = -1;

            // マイナスならnot表示
            if (diffStart.Ticks < 0)
            {
                return ret;
            }

            if (diffEnd.Ticks < 0)
            {
                return ret;
            }

            // Any remaining part of a day counts as a whole day: 2 days 5 hours left gives Days 2
            // and returns 3, and 10 hours left gives Days 0 and returns 1.
            return diffEnd.Days <= 0 ? 1 : diffEnd.Days + 1;
        }
    }
}
