/*
 * Calls CompleteTurtorial when this object is first seen active, and each later time it becomes
 * active again.
 */
using UnityEngine;
using UniRx;

namespace PackOpen
{
	public class PackOpenTutorialEnd : MonoBehaviour
	{
		private void Start()
		{
			this.gameObject.ObserveEveryValueChanged(_ => _.activeSelf)
				.Where(activeSelf => activeSelf == true)
				.Subscribe(_ => {
					SingletonMonoBehaviour<PackOpenTutorialManager>.Instance.CompleteTurtorial();
				})
				.AddTo(this);
		}
	}
}
