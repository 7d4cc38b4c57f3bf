/*
 * Plays touch voices when the agent's buttons are tapped, with the cue chosen from the user's
 * rank. Initialize merges the clicks of each button group into one stream and subscribes a handler
 * that sends a cue to the shared SEManager; the subscriptions are disposed with this component
 * through AddTo. A secret-group click whose cue equals kTouch4 goes through LotterySpecialVoice,
 * which may swap it for kSecret1. Invalid turns off every button in both groups.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Alralin.Modules.Managers;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class AgentTouchVoiceManager : MonoBehaviour
{
	[SerializeField]
	private int agentID;
	[SerializeField]
	private List<Button> normalButtons;
	[SerializeField]
	private List<Button> secretButtons;

	public void Invalid()
	{
		normalButtons.ForEach(button => { button.interactable = false; });
		secretButtons.ForEach(button => { button.interactable = false; });
	}

	public IEnumerator Initialize()
	{
		// The rank is read once and captured by both handlers, so a later rank change has no
		// effect on the cues until Initialize runs again.
		var agentRank = UserDataManager.Instance.User.Rank;

		var normalButtonClickAsObservables = normalButtons
			.Select(button => button.OnClickAsObservable());
		Observable.Merge(normalButtonClickAsObservables)
			.Subscribe(_ =>
			{
				// A rank of 31 or higher gives cue value 1 and anything lower gives 0; for
				// example, rank 30 gives 0.
				TouchVoiceManager.CueId cueId = (TouchVoiceManager.CueId)(agentRank >= 31 ? 1 : 0);
				SingletonMonoBehaviour<SEManager<TouchVoiceManager.CueId>>.Instance.Play(cueId);
			}).AddTo(this);

		var secretButtonClickAsObservables = secretButtons
			.Select(button => button.OnClickAsObservable());
		Observable.Merge(secretButtonClickAsObservables)
			.Subscribe(_ =>
			{
				// Secret buttons use the next pair of values: 3 from rank 31 and up, otherwise 2.
				TouchVoiceManager.CueId cueId = (TouchVoiceManager.CueId)(agentRank >= 31 ? 3 : 2);
				if (cueId == TouchVoiceManager.CueId.kTouch4)
				{
					LotterySpecialVoice(cueId);
				}
				else
				{
					SingletonMonoBehaviour<SEManager<TouchVoiceManager.CueId>>.Instance.Play(cueId);
				}
			}).AddTo(this);

		yield break;
	}

	void LotterySpecialVoice(TouchVoiceManager.CueId normalTable)
	{
		var rand = Random.Range(0, 1.0f);

		//90%の確率で通常ボイス
		if (rand < 0.9f)
		{
			SingletonMonoBehaviour<SEManager<TouchVoiceManager.CueId>>.Instance.Play(normalTable);
		}
		//10%の確率で特殊ボイス
		else
		{
			SingletonMonoBehaviour<SEManager<TouchVoiceManager.CueId>>.Instance.Play(TouchVoiceManager.CueId.kSecret1);
		}
	}
}
