/*
 * Moves this object to the tutorial manager's UntilNextRankPos when Start runs while it is active,
 * and again each time a per-Update check finds it has become active.
 */
using UniRx;
using UnityEngine;

namespace Result
{
	public class ResultTutorialObject : MonoBehaviour
	{
		private void Start()
		{
			base.gameObject.ObserveEveryValueChanged((GameObject obj) => obj.activeSelf, FrameCountType.Update).Where(delegate(bool activeSelf)
			{
				bool flag = true;
				return activeSelf == flag;
			}).Subscribe(delegate(bool _)
			{
				base.transform.localPosition = SingletonMonoBehaviour<ResultTutorialManager>.Instance.UntilNextRankPos;
			}).AddTo(this);
		}
	}
}
