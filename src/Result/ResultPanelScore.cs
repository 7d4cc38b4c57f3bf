/*
 * Builds and plays the score result panel. Initialize computes five capped category scores and
 * their ranks, a total score and an overall rank. It also fetches the player's accumulated score
 * and sends the new score, then leaves the panel hidden. StartResult shows the panel and runs
 * PlayAnimation, which staggers the category row animations, counts each category up in turn,
 * counts the total and the accumulated score, and then reveals the overall rank with sound and
 * voice. m_Sequence records the current stage so Skip can decide what to cut short, and m_IsSkip
 * is the shared flag that every wait loop polls.
 */
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Game.Results;
using Alralin.Modules.Managers;
using General;
using System;
using System.Collections;
using UnityEngine;

namespace Result
{
	/// <summary>
	/// スコアリザルトのUI管理クラス
	/// </summary>
	public class ResultPanelScore : MonoBehaviour
	{
		/// <summary>
		/// 進行段階
		/// </summary>
		public enum eSequence
		{
			NONE,
			STEP1,
			STEP2,
			WAIT,
			OUT,
		}

		[SerializeField, Tooltip("戦闘時間")]
		private ResultScoreItem m_BattleTime;
		[SerializeField, Tooltip("ユニットバトル")]
		private ResultScoreItem m_UnitBattle;
		[SerializeField, Tooltip("ライフアドバンテージ")]
		private ResultScoreItem m_LifeAdvantage;
		[SerializeField, Tooltip("アビリティコンボ")]
		private ResultScoreItem m_AbilityCombo;
		[SerializeField, Tooltip("ジョーカー＆オーバークロック")]
		private ResultScoreItem m_JokerAndOverClock;
		[SerializeField, Tooltip("トータルスコア")]
		private SimpleNumberViewer m_TotalScore;
		/// <summary>
		/// Receives the same value as m_TotalScore at every update; the accumulated-score pair
		/// below works the same way.
		/// </summary>
		[SerializeField, Tooltip("トータルスコア")]
		private SimpleNumberViewer m_TotalScoreAdd;
		[SerializeField, Tooltip("累計スコア")]
		private SimpleNumberViewer m_TotalSumScore;
		[SerializeField, Tooltip("累計スコア")]
		private SimpleNumberViewer m_TotalSumScoreAdd;
		[SerializeField, Tooltip("総合評価")]
		private ResultScoreRank m_TotalRank;
		[SerializeField, Tooltip("タイトル")]
		private GameObject m_Title;
		[SerializeField, Tooltip("画面全体アニメーター")]
		private Animator m_Animator;
		[SerializeField, Tooltip("トータルスコアアニメーター")]
		private Animator m_TotalScoreAnimator;
		[SerializeField, Tooltip("累計スコアアニメーター")]
		private Animator m_SumScoreAnimator;
		[SerializeField, Tooltip("総合評価アニメーター")]
		private Animator m_TotalRankAnimator;
		[SerializeField, Tooltip("リザルトコントローラー")]
		private ResultController m_Controller;

		/// <summary>
		/// 進行段階
		/// </summary>
		private eSequence m_Sequence;

		/// <summary>
		/// スキップフラグ
		/// </summary>
		private bool m_IsSkip;

		//================================================

		// 通信エラー
		public bool IsError { get; set; }
		// トータルスコア
		private int m_TotalScoreValue;
		// 累計スコア
		private int m_SumScoreValue;
		/// <summary>
		/// Accumulated score after this match: m_SumScoreValue plus m_TotalScoreValue, capped at
		/// ResultDefine.MAX_SCORE_TOTAL_SUM; the sum count-up runs from m_SumScoreValue up to this
		/// value.
		/// </summary>
		private int m_SumScoreAddValue;
		// トータル評価
		private ResultDefine.eTotalRank m_TotalRankValue;

		//================================================

		/// <summary>
		/// 初期化
		/// </summary>
		public IEnumerator Initialize()
		{
			// 通信エラー初期化
			IsError = false;

			// スコアマネージャーの取得
			var scoreManager = GameDataManager.Instance.Score;

			// 勝敗
			bool isWin = GameManager.Instance.GameResult.Won;

			// 思考時間                           
			int thinkingTimeScore = GetScore(scoreManager.GetScoreThinkingTime(), ResultDefine.MAX_SCORE_THINKING_TIME, isWin);
			// The rank comes from the adjusted score (capped, and reduced on a loss by GetScore),
			// not from the raw value.
			ResultDefine.eScoreRank thinkingTimeScoreRank = GetScoreRank(thinkingTimeScore);
			m_BattleTime.SetItem(isWin, thinkingTimeScore, thinkingTimeScoreRank);

			// ユニットバトル
			int unitBattleScore = GetScore(scoreManager.GetScoreUnitBattle(), ResultDefine.MAX_SCORE_UNIT_BATTLE, isWin);
			ResultDefine.eScoreRank unitBattleScoreRank = GetScoreRank(unitBattleScore);
			m_UnitBattle.SetItem(isWin, unitBattleScore, unitBattleScoreRank);

			// ライフアドバンテージ
			int lifeAdvantageScore = GetScore(scoreManager.GetScoreLifeAdvantage(), ResultDefine.MAX_SCORE_LIFE_ADVANTAGE, isWin);
			ResultDefine.eScoreRank lifeAdvantageScoreRank = GetScoreRank(lifeAdvantageScore);
			m_LifeAdvantage.SetItem(isWin, lifeAdvantageScore, lifeAdvantageScoreRank);

			// アビリティコンボ
			int abilityComboScore = GetScore(scoreManager.GetScoreAbilityCombo(), ResultDefine.MAX_SCORE_ABILITY_COMBO, isWin);
			ResultDefine.eScoreRank abilityComboScoreRank = GetScoreRank(abilityComboScore);
			m_AbilityCombo.SetItem(isWin, abilityComboScore, abilityComboScoreRank);

			// ジョーカー＆オーバークロック
			int jokerAndOverClockScore = GetScore(scoreManager.GetScoreJokerAndOverClock(), ResultDefine.MAX_SCORE_JOKER_AND_OVERCLOCK, isWin);
			ResultDefine.eScoreRank jokerAndOverClockScoreRank = GetScoreRank(jokerAndOverClockScore);
			m_JokerAndOverClock.SetItem(isWin, jokerAndOverClockScore, jokerAndOverClockScoreRank);

			// トータルスコア
			m_TotalScoreValue = thinkingTimeScore + unitBattleScore + lifeAdvantageScore + abilityComboScore + jokerAndOverClockScore;
			// Both viewers start at zero; the total is shown only when PlayAnimation counts it up,
			// or jumps to it on skip.
			m_TotalScore.OnValueChange(0);
			m_TotalScoreAdd.OnValueChange(0);

			// トータルスコアは演出まで非表示
			m_TotalScore.gameObject.SetActive(false);

			// 総合評価
			int totalRankPoint = (int)thinkingTimeScoreRank + (int)unitBattleScoreRank + (int)lifeAdvantageScoreRank + (int)abilityComboScoreRank + (int)jokerAndOverClockScoreRank;
			// The overall rank uses the sum of the five category ranks' integer enum values,
			// mapped through the thresholds in GetTotalRank.
			m_TotalRankValue = GetTotalRank(totalRankPoint);
			// SetTotalRank only turns images on, so this call clears any rank image left from an
			// earlier use.
			m_TotalRank.Initialize();

			// 通信中演出開始
			LoadingWindowManager.Instance.Open(LoadingWindowManager.OpenType.CONNECTING);

			// スコアの通信を行う
			yield return GetSumScore();

			// 累計スコアを更新
			m_SumScoreAddValue = m_TotalScoreValue + m_SumScoreValue;
			// GetSumScore has already run, so m_SumScoreValue is filled; if the fetch failed, the
			// field keeps its earlier value, which is zero on a fresh component. Example: a stored
			// 900 plus a total of 300 gives 1200, lowered to the cap if the cap is smaller.
			if (ResultDefine.MAX_SCORE_TOTAL_SUM < m_SumScoreAddValue) m_SumScoreAddValue = ResultDefine.MAX_SCORE_TOTAL_SUM;
			// Both viewers start from the stored score, so the later count-up begins there rather
			// than at zero.
			m_TotalSumScore.OnValueChange(m_SumScoreValue);
			m_TotalSumScoreAdd.OnValueChange(m_SumScoreValue);

			// The score is sent only after the total and the overall rank above are computed,
			// because SendScore reads both fields.
			m_TotalSumScore.gameObject.SetActive(false);

			// 最初は見えないように
			gameObject.SetActive(false);
			m_Title.SetActive(false);

			// スコア送信
			yield return SendScore();

			// 通信中演出終了
			LoadingWindowManager.Instance.Close();
		}

		/// <summary>
		/// リザルト開始
		/// </summary>
		public void StartResult()
		{
			// 見えるように
			gameObject.SetActive(true);
			// Call only after Initialize has finished, because the animation reads every item,
			// value and rank that Initialize set.
			m_Title.SetActive(true);

			// 演出開始
			StartCoroutine(PlayAnimation());

			// SE再生
			SingletonMonoBehaviour<SEManager<ResultSEManager.CueId>>.Instance.Play(ResultSEManager.CueId.kPanelIn);
		}

		/// <summary>
		/// リザルト終了
		/// </summary>
		public IEnumerator EndResult()
		{
			// アクティブ状態でなければ抜ける
			if (!gameObject.activeSelf)
			{
				// A hidden panel needs no exit animation, so the coroutine ends at once.
				yield break;
			}

			// 進行段階を変更
			m_Sequence = eSequence.OUT;

			// アニメーション再生
			m_Animator.Play(ResultDefine.SCORE_RESULT_ANIMATION_OUT);

			// Animator.Play takes effect on the next update, so one frame passes before the end
			// check polls the new state.
			yield return null;

			// アニメーションの終了待ち
			while (!m_Animator.IsAnimationEnd())
			{
				yield return null;
			}

			// 非表示に
			gameObject.SetActive(false);
			m_Title.SetActive(false);
		}

		/// <summary>
		/// 演出開始
		/// </summary>
		private IEnumerator PlayAnimation()
		{
			// 進行段階をSTEP1に
			m_Sequence = eSequence.STEP1;

			// "バーン！"アニメーション実行
			while (!m_Animator.IsAnimationEnd())
			{
				// スキップ
				if (m_IsSkip) break;

				// A skip stops this wait early and goes straight to the idle state.
				yield return null;
			}

			// IDLEアニメーション実行
			m_Animator.Play(ResultDefine.SCORE_RESULT_ANIMATION_IDLE);

			// 時間をずらしてアニメーション開始
			float time = 0;
			// The third argument of Animator.Play is a normalized start time, so the rows run out
			// of step: the first starts at 0, the second at RANK_IDLE_TIME, and the fifth at four
			// times RANK_IDLE_TIME.
			m_BattleTime.PlayLineAnimation(time);
			time += ResultDefine.RANK_IDLE_TIME;
			m_UnitBattle.PlayLineAnimation(time);
			time += ResultDefine.RANK_IDLE_TIME;
			m_LifeAdvantage.PlayLineAnimation(time);
			time += ResultDefine.RANK_IDLE_TIME;
			m_AbilityCombo.PlayLineAnimation(time);
			time += ResultDefine.RANK_IDLE_TIME;
			m_JokerAndOverClock.PlayLineAnimation(time);

			// 数値のカウントアップ開始
			yield return m_BattleTime.StartCountUp(ResultDefine.SCORE_COUNT_UP_TIME);
			yield return m_UnitBattle.StartCountUp(ResultDefine.SCORE_COUNT_UP_TIME);
			yield return m_LifeAdvantage.StartCountUp(ResultDefine.SCORE_COUNT_UP_TIME);
			yield return m_AbilityCombo.StartCountUp(ResultDefine.SCORE_COUNT_UP_TIME);
			yield return m_JokerAndOverClock.StartCountUp(ResultDefine.SCORE_COUNT_UP_TIME);

			// 少し待つ
			yield return WaitForSeconds(1.0f);

			// トータルスコアのアップアニメーション開始
			if (!m_IsSkip)
			{
				// The total display and its animator are switched on only now. One frame passes so
				// the animator has entered its state before its clip length is read, and the
				// count-up is timed to that length.
				m_TotalScore.gameObject.SetActive(true);
				m_TotalScoreAnimator.enabled = true;

				yield return null;

				float length = m_TotalScoreAnimator.GetCurrentAnimatorStateInfo(0).length;

				// CountUp runs alongside the wait loop below, and both stop early once m_IsSkip is
				// set.
				StartCoroutine(CountUp(m_TotalScore, m_TotalScoreAdd, 0, m_TotalScoreValue, length));

				// 演出終了待ち
				while (!m_TotalScoreAnimator.IsAnimationEnd())
				{
					// スキップ
					if (m_IsSkip) break;

					yield return null;
				}
			}

			// If the total stage was skipped, the flag is still set here, so the accumulated stage
			// is skipped as well.
			if (!m_IsSkip)
			{
				m_TotalSumScore.gameObject.SetActive(true);
				m_SumScoreAnimator.enabled = true;

				yield return null;

				float length = m_SumScoreAnimator.GetCurrentAnimatorStateInfo(0).length;

				// Counts from the stored accumulated score to the new one, for example from 900 up
				// to 1200.
				StartCoroutine(CountUp(m_TotalSumScore, m_TotalSumScoreAdd, m_SumScoreValue, m_SumScoreAddValue, length));

				// 演出終了待ち
				while (!m_SumScoreAnimator.IsAnimationEnd())
				{
					// スキップ
					if (m_IsSkip) break;

					yield return null;
				}
			}

			yield return WaitForSeconds(1.0f);

			// On the skip path, the flag is cleared so that a later Skip in STEP2 can still cut
			// the rank reveal short. Both score animators then jump to normalized time 1.0, their
			// last frame, and the final values are written directly.
			if (m_IsSkip)
			{
				m_IsSkip = false;

				m_TotalScore.gameObject.SetActive(true);
				m_TotalSumScore.gameObject.SetActive(true);

				m_TotalScoreAnimator.enabled = true;
				m_TotalScoreAnimator.Play(ResultDefine.SCORE_RESULT_ANIMATION_TOTAL_SCORE, 0, 1.0f);
				m_TotalScore.OnValueChange(m_TotalScoreValue);
				m_TotalScoreAdd.OnValueChange(m_TotalScoreValue);

				m_SumScoreAnimator.enabled = true;
				m_SumScoreAnimator.Play(ResultDefine.SCORE_RESULT_ANIMATION_SUM_SCORE, 0, 1.0f);
				m_TotalSumScore.OnValueChange(m_SumScoreAddValue);
				m_TotalSumScoreAdd.OnValueChange(m_SumScoreAddValue);

				yield return null;
			}

			// 進行段階をSTEP2に
			m_Sequence = eSequence.STEP2;

			// 評価設定
			m_TotalRank.SetTotalRank(m_TotalRankValue);

			// リワードランク演出を行う
			if (!m_IsSkip)
			{
				// 報酬演出
				string animationName;
				// Rank values whose integer is 6 or more use the special reward animation and
				// lower ones use the normal one; the skip branch below repeats the same test.
				if (6 <= (int)m_TotalRankValue)
				{
					// Sランク以上の場合は専用の演出
					animationName = ResultDefine.SCORE_RESULT_ANIMATION_REWARD_SP;
				}
				else
				{
					// Aランク以下の場合
					animationName = ResultDefine.SCORE_RESULT_ANIMATION_REWARD;
				}

				// The rank animator is enabled only here, so nothing plays on it before the
				// reveal.
				m_TotalRankAnimator.enabled = true;
				m_TotalRankAnimator.Play(animationName);

				yield return null;

				// 評価による演出

				ResultSEManager.CueId cueId = ResultSEManager.CueId.kTotalRankDispD;

				// Defaults are the D sound and the lowest-rank voice, which any value not matched
				// below keeps, D included; the plus and minus grades of a letter share one sound
				// and one voice.
				ResultVoiceManager.CueId voiceCueId = ResultVoiceManager.CueId.kLowestRank;

				if (m_TotalRankValue == ResultDefine.eTotalRank.S)
				{
					cueId = ResultSEManager.CueId.kTotalRankDispS;
					voiceCueId = ResultVoiceManager.CueId.kHighestRank;
				}
				else if (m_TotalRankValue == ResultDefine.eTotalRank.A_PLUS || m_TotalRankValue == ResultDefine.eTotalRank.A_MINUS)
				{
					cueId = ResultSEManager.CueId.kTotalRankDispA;
					voiceCueId = ResultVoiceManager.CueId.kHighRank;
				}
				else if (m_TotalRankValue == ResultDefine.eTotalRank.B_PLUS || m_TotalRankValue == ResultDefine.eTotalRank.B_MINUS)
				{
					cueId = ResultSEManager.CueId.kTotalRankDispB;
					voiceCueId = ResultVoiceManager.CueId.kMiddleRank;
				}
				else if (m_TotalRankValue == ResultDefine.eTotalRank.C_PLUS || m_TotalRankValue == ResultDefine.eTotalRank.C_MINUS)
				{
					cueId = ResultSEManager.CueId.kTotalRankDispC;
					voiceCueId = ResultVoiceManager.CueId.kLowRank;
				}

				// SE再生
				SingletonMonoBehaviour<SEManager<ResultSEManager.CueId>>.Instance.Play(cueId);

				// ボイス再生
				SingletonMonoBehaviour<SEManager<ResultVoiceManager.CueId>>.Instance.Play(voiceCueId);
			}

			// Runs when Skip arrives after the flag was cleared above; it jumps the reward
			// animation to its last frame and starts no sound or voice of its own.
			if (m_IsSkip)
			{
				m_IsSkip = false;

				string animationName;
				if (6 <= (int)m_TotalRankValue)
				{
					// Sランク以上の場合は専用の演出
					animationName = ResultDefine.SCORE_RESULT_ANIMATION_REWARD_SP;
				}
				else
				{
					// Aランク以下の場合
					animationName = ResultDefine.SCORE_RESULT_ANIMATION_REWARD;
				}

				m_TotalRankAnimator.Play(animationName, 0, 1.0f);

				yield return null;
			}

			// 進行段階をWAITに
			m_Sequence = eSequence.WAIT;

			// コントーローラのタイマー起動
			m_Controller.StartTimer();

			// タップアイコンを有効化
			m_Controller.SetVisibleTapIcon(true);
		}

		// 指定の時間WaitForSeconds
		private IEnumerator WaitForSeconds(float i_Time)
		{
			// A frame-counted wait that sums Time.deltaTime and ends early on skip, so every pause
			// in PlayAnimation can be cut short.
			float currentAnimationTime = 0.0f;

			while (currentAnimationTime <= i_Time)
			{
				// スキップ
				if (m_IsSkip) break;

				currentAnimationTime += Time.deltaTime;

				yield return null;
			}
		}

		// 指定の数字までカウントアップ起動
		private IEnumerator CountUp(SimpleNumberViewer i_Viewer, SimpleNumberViewer i_ViewerAdd, int i_From, int i_To, float i_Time)
		{
			// SE再生
			SingletonMonoBehaviour<SEManager<ResultSEManager.CueId>>.Instance.Play(ResultSEManager.CueId.kCount);

			float currentAnimationTime = 0.0f;

			while (currentAnimationTime <= i_Time)
			{
				// スキップ
				if (m_IsSkip) break;

				currentAnimationTime += Time.deltaTime;

				// Mathf.Lerp clamps its factor to 0..1, so the last frame cannot pass i_To.
				// Example: counting from 900 to 1200 over 2 seconds, both viewers show 1050 at 1
				// second.
				i_Viewer.OnValueChange((int)Mathf.Lerp(i_From, i_To, currentAnimationTime / i_Time));
				i_ViewerAdd.OnValueChange((int)Mathf.Lerp(i_From, i_To, currentAnimationTime / i_Time));

				yield return null;
			}

			// SE停止
			SingletonMonoBehaviour<SEManager<ResultSEManager.CueId>>.Instance.Stop(ResultSEManager.CueId.kCount);

			// 最大値にする
			i_Viewer.OnValueChange(i_To);
			// Whether the loop finished or was skipped, the count sound stops and both viewers end
			// exactly on i_To.
			i_ViewerAdd.OnValueChange(i_To);
		}

		//================================================

		/// <summary>
		/// スキップ
		/// </summary>
		public bool Skip()
		{
			// 演出途中ならスキップをかける
			if (m_Sequence == eSequence.STEP1)
			{
				// Each category item also gets its own skip flag, because its count-up polls that
				// flag rather than this one.
				m_BattleTime.Skip();
				m_UnitBattle.Skip();
				m_LifeAdvantage.Skip();
				m_AbilityCombo.Skip();
				m_JokerAndOverClock.Skip();
			}
			else if (m_Sequence == eSequence.STEP2)
			{
				// 評価演出中もスキップをかける
			}
			else if (m_Sequence == eSequence.WAIT)
			{
				// Once the reveal has finished, Skip is refused with false; in NONE and OUT it
				// returns true but changes nothing.
				return false;
			}
			else
			{
				return true;
			}

			// Reached only from STEP1 or STEP2; the loops in PlayAnimation read this flag on their
			// next frame.
			m_IsSkip = true;

			return true;
		}

		/// <summary>
		/// スコア計算
		/// </summary>
		/// <param name="i_Score"></param>
		/// <param name="i_Max"></param>
		/// <param name="i_IsWin"></param>
		/// <returns></returns>
		private int GetScore(int i_Score, int i_Max, bool i_IsWin)
		{
			// Example: a raw 150 with a maximum of 100 becomes 100. On a loss, LOSE_DEMERIT_SCORE
			// is subtracted, and a negative result is raised to 0.
			int score = Mathf.Min(i_Score, i_Max);

			if (!i_IsWin)
			{
				score -= ResultDefine.LOSE_DEMERIT_SCORE;
			}

			return Mathf.Max(0, score);
		}

		/// <summary>
		/// スコア評価取得
		/// </summary>
		/// <param name="i_Score"></param>
		/// <returns></returns>
		private ResultDefine.eScoreRank GetScoreRank(int i_Score)
		{
			// The limits are tested from S downward and the first one met wins, so they must be in
			// descending order; a score below the C limit stays D.
			ResultDefine.eScoreRank rank = ResultDefine.eScoreRank.D;

			if (ResultDefine.LOWER_LIMIT_SCORE_RANK_S <= i_Score)
			{
				rank = ResultDefine.eScoreRank.S;
			}
			else if (ResultDefine.LOWER_LIMIT_SCORE_RANK_A <= i_Score)
			{
				rank = ResultDefine.eScoreRank.A;
			}
			else if (ResultDefine.LOWER_LIMIT_SCORE_RANK_B <= i_Score)
			{
				rank = ResultDefine.eScoreRank.B;
			}
			else if (ResultDefine.LOWER_LIMIT_SCORE_RANK_C <= i_Score)
			{
				rank = ResultDefine.eScoreRank.C;
			}

			return rank;
		}

		/// <summary>
		/// トータル評価取得
		/// </summary>
		/// <param name="i_Point"></param>
		/// <returns></returns>
		private ResultDefine.eTotalRank GetTotalRank(int i_Point)
		{
			// Uses the same descending test as GetScoreRank, over seven limits; a total below
			// LOWER_LIMIT_TOTAL_RANK_C_MINUS gives D.
			ResultDefine.eTotalRank rank = ResultDefine.eTotalRank.D;

			if (ResultDefine.LOWER_LIMIT_TOTAL_RANK_S <= i_Point)
			{
				rank = ResultDefine.eTotalRank.S;
			}
			else if (ResultDefine.LOWER_LIMIT_TOTAL_RANK_A_PLUS <= i_Point)
			{
				rank = ResultDefine.eTotalRank.A_PLUS;
			}
			else if (ResultDefine.LOWER_LIMIT_TOTAL_RANK_A_MINUS <= i_Point)
			{
				rank = ResultDefine.eTotalRank.A_MINUS;
			}
			else if (ResultDefine.LOWER_LIMIT_TOTAL_RANK_B_PLUS <= i_Point)
			{
				rank = ResultDefine.eTotalRank.B_PLUS;
			}
			else if (ResultDefine.LOWER_LIMIT_TOTAL_RANK_B_MINUS <= i_Point)
			{
				rank = ResultDefine.eTotalRank.B_MINUS;
			}
			else if (ResultDefine.LOWER_LIMIT_TOTAL_RANK_C_PLUS <= i_Point)
			{
				rank = ResultDefine.eTotalRank.C_PLUS;
			}
			else if (ResultDefine.LOWER_LIMIT_TOTAL_RANK_C_MINUS <= i_Point)
			{
				rank = ResultDefine.eTotalRank.C_MINUS;
			}

			return rank;
		}

		/// <summary>
		/// スコアの送信
		/// </summary>
		private IEnumerator SendScore()
		{
			// 送信するスコアを作成
			IGameScore score = new GameScore();
			// Sends the overall rank and the total score, keyed by the battle mode name in lower
			// case.
			score.SetRank(m_TotalRankValue);
			score.SetScore(m_TotalScoreValue);

			bool finished = false;

			// 送信
			GameManager.Instance.SendScore(GameDataManager.Instance.BattleMode.ToString().ToLowerInvariant(), score, (ex) =>
			{
				// 通信エラー
				if (ex != null)
				{
					IsError = true;

					Debug.LogError(ex);

					ErrorLogging.Instance.OnNetworkErrorFromErrorList(ex.Message);
				}

				// finished is set on success and on error alike, so the wait loop below ends
				// either way; an error only raises IsError and logs it.
				finished = true;
			});

			// 通信が終わるまで待つ
			while (!finished)
			{
				yield return null;
			}
		}

		/// <summary>
		/// 累計スコアの取得
		/// </summary>
		private IEnumerator GetSumScore()
		{
			bool finished = false;

			// 累計スコアを取る
			FriendManager.Instance.GetDetailsByFriendId(FriendManager.Instance.MyFriendId, (ex, detail) =>
			{
				if (ex != null)
				{
					IsError = true;

					Debug.LogError(ex);

					ErrorLogging.Instance.OnNetworkErrorFromErrorList(ex.Message);
				}
				else
				{
					// Only a successful reply updates m_SumScoreValue; on error the earlier value
					// stays in place.
					m_SumScoreValue = detail.Score;
				}

				finished = true;
			});

			// 通信が終わるまで待つ
			while (!finished)
			{
				yield return null;
			}
		}
	}
}
