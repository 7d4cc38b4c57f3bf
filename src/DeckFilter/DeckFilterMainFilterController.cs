/*
 * Builds a grid of filter toggles from the shared DeckFilterInfo main element data and keeps the
 * shared filter set in step with them. Initialize must run first, because it creates the Toggles
 * list that ReInitialize and ResetFilter walk. Each toggle reports changes through OnValueChanged,
 * which adds or removes its filter type and element id. The reset event restores default toggle
 * states, and the text field is written back only on save.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace DeckFilter
{
	public class DeckFilterMainFilterController : MonoBehaviour
	{
		#region インスペクター設定部分

		[SerializeField]
		private InputField m_InputField;

		[SerializeField]
		private GridLayoutGroup m_Grid;

		[SerializeField]	// トグルプレハブ
		private GameObject m_PrefabToggleObject;

		#endregion インスペクター設定部分

		#region properties

		/// <summary>
		/// Holds one entry per element id across all filter data, in creation order, and stays null
		/// until Initialize runs.
		/// </summary>
		private List<ADeckFilterToggleObject> Toggles;

		#endregion properties

		/// <summary>
		/// コローチン初期処理
		/// </summary>
		public IEnumerator Initialize()
		{
			var datas = DeckFilterInfo.Instance.MainElementDatas;

			Toggles = new List<ADeckFilterToggleObject>();
			foreach (IFilterData filterData in datas)
			{
				foreach (int elementId in filterData.Ids)
				{
					GameObject go = m_Grid.gameObject.CreateAddChild(m_PrefabToggleObject.gameObject, true);

					ADeckFilterToggleObject toggle = go.GetComponent<ADeckFilterToggleObject>();

					bool defaultIsOn = DeckFilterHelper.IsDefaultEnableFilter(filterData.FilterType, elementId);
					// Waits for each toggle's own setup before listing it, so toggles are built
					// one after another.
					yield return toggle.Initialize(filterData, elementId, defaultIsOn, OnValueChanged);

					Toggles.Add(toggle);
				}
			}

			// A null stored text is shown as an empty field.
			m_InputField.text = DeckFilterInfo.Instance.FilterText == null ? string.Empty : DeckFilterInfo.Instance.FilterText;

			// AddTo(this) ends this subscription and the save one when this component's GameObject
			// is destroyed.
			DeckFilterWindowController.Instance.OnClickResetAsObservable.Subscribe((_) =>
			{
				ResetFilter();
			}).AddTo(this);

			DeckFilterWindowController.Instance.OnClickSaveAsObservable.Subscribe((_) =>
			{
				DeckFilterInfo.Instance.SetFilterText(m_InputField.text);
			}).AddTo(this);
		}

		public IEnumerator ReInitialize()
		{
			foreach (ADeckFilterToggleObject toggle in Toggles)
			{
				// The all-elements toggle keeps its state, while every other toggle re-reads its
				// state from the helper.
				if (toggle.ElementId == DeckFilterDefine.ELEMENT_ID_ALL)
				{
					continue;
				}

				bool isOn = DeckFilterHelper.IsToggleOn(toggle.FilterData.FilterType, toggle.ElementId);
				toggle.SetToggleStateWithSE(isOn, false, true);
			}

			yield break;
		}

		/// <summary>
		/// フィルターをリセット
		/// </summary>
		public void ResetFilter()
		{
			Toggles.ForEach( (toggle) =>
			{
				bool defaultIsOn = DeckFilterHelper.IsDefaultEnableFilter(toggle.FilterData.FilterType, toggle.ElementId);
				toggle.Toggle.isOn = defaultIsOn;
			});

			// The cleared text reaches DeckFilterInfo only on the next save.
			m_InputField.text = string.Empty;
		}

		/// <summary>
		/// Toggle変更時動作内容
		/// </summary>
		/// <param name="isOn"></param>
		private void OnValueChanged(ADeckFilterToggleObject toggle, bool isOn)
		{
			if (isOn)
			{
				DeckFilterInfo.Instance.AddFilter(toggle.FilterData.FilterType, toggle.ElementId);
			}
			else
			{
				DeckFilterInfo.Instance.RemoveFilterByNo(toggle.FilterData.FilterType, toggle.ElementId);
			}
		}
	}
}
