/*
 * Builds the child panel of a filter accordion entry: a grid of toggles, one for each element id
 * in the filter data, each starting from the filter state that DeckFilterHelper reports. Toggle
 * changes add or remove entries in DeckFilterInfo and keep an "all" toggle, whose id is
 * ELEMENT_ID_ALL, in step with the others. Toggles listed in a sync group forward their later
 * changes to that group. The filter window's reset button turns every toggle except "all" on.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Alralin.Modules.StaticData.Types;
using UniRx;
using DeckEdit;

namespace DeckFilter
{
	/// <summary>
	/// アコーディオンメニューCell（子側処理）
	/// </summary>
	public class DeckFilterAccordionMenuCellChild : AAccordionMenuCell
	{
		[SerializeField] protected LayoutElement m_LayoutElement;
		[SerializeField] protected GridLayoutGroup m_Grid;
		[SerializeField] protected ADeckFilterToggleObject m_PrefabToggleObject;
        protected readonly int m_CountInWidth = 3;
		protected List<ADeckFilterToggleObject> Toggles = new List<ADeckFilterToggleObject>();

		protected IFilterData FilterData { get; set; }

		public override IEnumerator ReInitializeAsChild()
		{
			// Re-reads the state of each toggle other than "all" from DeckFilterHelper; the "all"
			// toggle is skipped and keeps its current state.
			foreach (var toggle in this.Toggles)
			{
				if (toggle.ElementId == DeckFilterDefine.ELEMENT_ID_ALL)
				{
                    continue;
				}

				bool isOn = DeckFilterHelper.IsToggleOn(toggle.FilterData.FilterType, toggle.ElementId);
				toggle.SetToggleStateWithSE(isOn, false, true);
			}
			yield break;
		}

		public void SetChangeEnabledAllToggle(bool isOn, bool isSendCallback = false)
		{
			// The "all" toggle is left out here, so it changes only through OnValueChanged.
			var toggles = this.Toggles.Where((obj) =>
			{
				return obj.ElementId != DeckFilterDefine.ELEMENT_ID_ALL;
			}).ToList();
			toggles.ForEach(obj =>
			{
				obj.SetToggleStateWithSE(isOn,false, isSendCallback);
			});
		}

		protected override IEnumerator _InitializeAsChild<T>(T data)
		{
			this.FilterData = (IFilterData)(object)data;
			var baseHeight = m_Grid.padding.top * 2 + m_Grid.cellSize.y;
            // The panel height fits the rows. With 7 ids and 3 per row, integer division gives
            // (7-1)/3 = 2 extra rows, each adding a cell height and spacing to the first row's
            // height plus twice the top padding. Any count from 1 to 3 adds no extra rows.
            this.m_LayoutElement.preferredHeight = baseHeight + (m_Grid.cellSize.y + m_Grid.spacing.y) * ((this.FilterData.Ids.Count - 1) / m_CountInWidth);

			foreach (var elementId in this.FilterData.Ids)
			{
				var go = UnityEx.CreateAddChild(m_Grid.gameObject, m_PrefabToggleObject.gameObject, true);
				var toggle = go.GetComponent<ADeckFilterToggleObject>();
				bool defaultIsOn = DeckFilterHelper.IsToggleOn(this.FilterData.FilterType, elementId);
				// Toggles are created one at a time, each awaiting its own Initialize, so Toggles
				// fills in the same order as the ids.
				yield return toggle.Initialize(FilterData, elementId, defaultIsOn, (toggleObj, isOn) =>
				{
					OnValueChanged(toggleObj, isOn);
				});

				CheckSyncFilter(this.FilterData.FilterType, elementId, toggle);
				Toggles.Add(toggle);
			}

			// The subscription is tied to this object's lifetime, so a reset reaches this panel
			// only while it exists.
			DeckFilterWindowController.Instance.OnClickResetAsObservable.Subscribe(_ =>
			{
				this.SetChangeEnabledAllToggle(true, true);
			})
			.AddTo(this);
		}
		private void OnValueChanged(ADeckFilterToggleObject toggle, bool isOn)
		{
			// Switching the "all" toggle sets every other toggle to match, and the callbacks are
			// sent.
			if (toggle.ElementId == DeckFilterDefine.ELEMENT_ID_ALL)
			{
				this.SetChangeEnabledAllToggle(isOn, true);
				return;
			}

			if (isOn)
			{
				// Turning an element on adds its filter entry; once no element other than "all" is
				// still off, the "all" toggle and its entry are turned on as well.
				DeckFilterInfo.Instance.AddFilter(toggle.FilterData.FilterType, toggle.ElementId);
				// 「すべて」以外のトグルをチェック
				var result = Toggles.Where(tmp => tmp.ElementId != DeckFilterDefine.ELEMENT_ID_ALL).Where(tmp => tmp.Toggle.isOn == false).Any();

				// 全てがオンだったら「すべて」をオンにする
				if (result == false)
				{
					var allToggle = Toggles.Where(tmp => tmp.ElementId == DeckFilterDefine.ELEMENT_ID_ALL).FirstOrDefault();
					if (allToggle != null)
					{
						allToggle.Toggle.Set(true, false);
						DeckFilterInfo.Instance.AddFilter(toggle.FilterData.FilterType, allToggle.ElementId);
					}
				}
			}
			else
			{
				// Turning any element off removes its entry and also turns off the "all" toggle
				// and its entry, if an "all" toggle exists.
				DeckFilterInfo.Instance.RemoveFilterByNo(toggle.FilterData.FilterType, toggle.ElementId);
				// 「すべて」が存在したら
				var allToggle = Toggles.Where(tmp => tmp.ElementId == DeckFilterDefine.ELEMENT_ID_ALL).FirstOrDefault();
				if (allToggle != null)
				{
					allToggle.Toggle.Set(false, false);
					DeckFilterInfo.Instance.RemoveFilterByNo(allToggle.FilterData.FilterType, allToggle.ElementId);
				}
			}
		}

		// 保持フィルタの同期選択チェック
		void CheckSyncFilter(FILTER_TYPE filterType, int elementId, ADeckFilterToggleObject toggle)
		{
			// A null result means this element belongs to no sync group, and no extra handling is
			// added.
			FilterSyncData syncData = DeckFilterInfo.Instance.FilterSyncGroup.GetSyncData(filterType, elementId);
			if (syncData != null)
			{
				Debug.Log(string.Format("add to sync [{0}/{1}]", filterType, elementId));
				// パレットアイテムを同期情報に紐づける
				syncData.AddToggleObj(toggle);

				// 同期情報に紐づいてるトグルをクリックされた時の処理
				toggle.Toggle.OnValueChangedAsObservable().Skip(1).Subscribe(isOn =>
				{
					Debug.Log(string.Format("fire [{0}/{1}] to sync", toggle.FilterData.FilterType, toggle.ElementId));
					DeckFilterInfo.Instance.FilterSyncGroup.Sync(syncData, isOn);
				}
				).AddTo(this);
			}
		}
	}
}
