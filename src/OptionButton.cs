/*
 * Opens the option screen on click. The prefab is added under canvasArea, or under the object
 * named searchName if none is set, and then initialized. SceneLoadManager.isLoading is then set to
 * true. The button hides itself during replays.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UniRx;
using DG.Tweening;
using Option;
using General;

public class OptionButton : MonoBehaviour
{
	[SerializeField]
	private GameObject canvasArea;
	[SerializeField]
	private GameObject optionPrefab;
	[SerializeField]
	private string searchName = "Canvas";

	private void Start()
	{
		if (GameDataManager.Instance.BattleData.BattlePlayerMode == BattleData.eBattlePlayerMode.REPLAY)
		{
			//リプレイの場合はオプションボタンを表示しない
			gameObject.SetActive(false);
		}

		// The parent is resolved once in Start and reused for every click.
		var indicationArea = canvasArea == null ? GameObject.Find(this.searchName) : canvasArea;

		var observable = this.GetComponent<Button>().OnClickAsObservable()
			.ThrottleFirst(TimeSpan.FromSeconds(1.0d));

		observable.Subscribe(_ => 
		{
			var option = indicationArea.CreateAddChild(this.optionPrefab, true);

			option.GetComponent<OptionController>().Initialize();
			SceneLoadManager.Instance.isLoading = true;
		}).AddTo(this);
	}
}
