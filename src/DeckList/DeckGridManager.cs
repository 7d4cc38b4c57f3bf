/*
 * Builds and maintains the deck list grid. A fresh grid has one DeckCell per deck, a create-deck
 * cell when there are fewer than seven decks, empty cells up to seven, and two lock cells. Deck
 * cells are tracked in deckCellList and all other cells in otherCellList. ExchangeDeckCell,
 * Delete, UpdateDeckDataAfterDelete and Reset keep the list order, the sibling order and the deck
 * IDs in step after a drag or a deletion.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UnityEngine.Events;
using System;
using DG.Tweening;
using DeckEdit;

namespace DeckList
{
	public class DeckGridManager : MonoBehaviour
	{
		// Grid
		[SerializeField] GridLayoutGroup grid;

		// Prefabs
		[SerializeField] GameObject cellPrefab;
		[SerializeField] GameObject createDeckCell;
		[SerializeField] GameObject emptyCell;
		[SerializeField] GameObject lockCell;

		/// <summary>
		/// Kept in grid order; ExchangeDeckCell rebuilds it from the grid's children so index i
		/// matches the i-th deck cell on screen.
		/// </summary>
		private List<DeckCell> deckCellList = new List<DeckCell>();
		private List<GameObject> otherCellList = new List<GameObject>();

		// デッキ一覧のリセット
		public void Initialize( List<UserDeckData> deckDataList )
		{
			foreach( var deckData in deckDataList )
			{
				// デッキセルを生成
				GameObject cell = grid.gameObject.CreateAddChild( cellPrefab );
				deckCellList.Add( cell.GetComponent<DeckCell>() );
				// The cell's initialization coroutine runs as an observable that is disposed with
				// this object.
				cell.GetComponent<DeckCell>().Initialize( deckData ).ToObservable().Subscribe().AddTo( this );
			}

			if( deckDataList.Count < 7 )
			{
				// 新規デッキ作成セル生成
				GameObject cell = grid.gameObject.CreateAddChild( createDeckCell );
				otherCellList.Add( cell );
				cell.GetComponent<CreateNewDeckCell>().Initialize();
			}

			// For example, with 3 decks the 3 deck cells plus the create cell make 4, so three
			// empty cells are added to reach 7. With 7 decks, neither the create cell nor any
			// empty cell is added.
			if( deckCellList.Count < 7 )
			{
				// 空セルを生成
				while( deckCellList.Count + otherCellList.Count < 7 )
				{
					GameObject cell = grid.gameObject.CreateAddChild( emptyCell );
					otherCellList.Add( cell );
				}
			}

			// ロックセルを生成
			{
				// Two lock cells always follow, so a fresh grid holds 9 cells for any deck count
				// up to 7.
				for( var i = 0; i < 2; i++ )
				{
					GameObject deckCell = grid.gameObject.CreateAddChild( lockCell );
					otherCellList.Add( deckCell );
				}
			}
		}

		// デッキセルの削除
		public void Delete( int deleteDeckID )
		{
			// First throws when no deck cell has the given ID.
			DeckCell deleteObj = deckCellList.Where( cell => cell.deckData.deckID == deleteDeckID ).First();
			deckCellList.Remove( deleteObj );
			Destroy( deleteObj.gameObject );
		}

		public DeckCell GetDeleteObject( int deleteDeckID )
		{
			// Same lookup as Delete, without removing anything; it also throws when the ID is not
			// found.
			DeckCell deleteCell = deckCellList.Where( cell => cell.deckData.deckID == deleteDeckID ).First();
			return deleteCell;
		}

		// デッキセルの削除
		public void Delete( DeckCell deleteCell )
		{
			deckCellList.Remove( deleteCell );
			Destroy( deleteCell.gameObject );
		}

		// 選択可能なデッキ一覧を初期化
		public void UnLoad()
		{
			deckCellList.ForEach( cell => {
				Destroy( cell.gameObject );
			} );
			otherCellList.ForEach( cell => {
				Destroy( cell );
			} );
			deckCellList.Clear();
			otherCellList.Clear();
		}

		// デッキセルを入れ替え
		public List<int> ExchangeDeckCell( DeckCell dragCell, DeckCell hitCell )
		{
			// 変更先のデッキセルのインデックスの情報
			var hitCellIndex = deckCellList.IndexOf( hitCell );
			// The target position is the hit cell's sibling index in the grid. IndexOf gives -1
			// for a cell not in the list, which makes the indexer throw.
			var hitCellSibilingIndex = deckCellList[hitCellIndex].transform.GetSiblingIndex();

			// ドラッグ元デッキセルの並びを変更
			var dragCellIndex = deckCellList.IndexOf( dragCell );
			// Moving the dragged transform shifts the cells between it and the target by one. The
			// list is then rebuilt from the grid so it follows the new sibling order.
			deckCellList[dragCellIndex].transform.SetSiblingIndex( hitCellSibilingIndex );

			// リストを更新
			deckCellList = grid.GetComponentsInChildren<DeckCell>().ToList();

			// デッキIDリストを返す
			return deckCellList.Select( deck => deck.deckData.deckID ).ToList();
		}

		// デッキセルの並び替え後の処理
		public void EndExchange( DeckCell dragCell )
		{
			// ドラッグ元デッキセルを見つける
			var disableEmptyCell = deckCellList.Find( item => item.isEmpty == dragCell.isEmpty );

			// ドロップで非表示にした空きセルを表示する
			disableEmptyCell.ChangeEmptyImage( false );
		}

		// デッキセルの消し後にリストを再構成する
		public void UpdateDeckDataAfterDelete( List<UserDeckData> deckDataList )
		{
			// 再構成前後のリストの個数が違ったら、エラー
			if( deckDataList.Count != deckCellList.Count )
			{
				// When the reloaded deck list and the remaining cells differ in count, nothing is
				// changed.
				Debug.LogError( "deckDataList.Count != deckCellList.Count : " + deckDataList.Count + " != " + deckCellList.Count );
				return;
			}

			// 各デッキセルの要素を入れ替る
			for( var i = 0; i < deckCellList.Count; i++ )
			{
				// 入れるIDから指定
				deckCellList[i].deckData.SetPosition( deckDataList[i].deckID );
			}
		}

		public void Reset( List<int> newDeckList )
		{
			// デッキセルを正しく並び替える
			for( var i = 0; i < deckCellList.Count; i++ )
			{
				// Sibling indices 0 to n-1 put every deck cell ahead of the other cells.
				deckCellList[i].gameObject.transform.SetSiblingIndex( i );
			}

			// 新しく空きセルが生成出来る状態の場合
			if( deckCellList.Count + otherCellList.Count < 9 )
			{
				// 空きセルが新規デッキ作成セルか
				if( deckCellList.Count == 6 )
				{
					// 新規デッキ作成セル生成
					GameObject cell = grid.gameObject.CreateAddChild( createDeckCell );
					// With seven decks there was no create cell, so after one deletion leaves six,
					// a create cell is added at sibling index 6, right after the deck cells.
					cell.gameObject.transform.SetSiblingIndex( 6 );
					otherCellList.Add( cell );
					cell.GetComponent<CreateNewDeckCell>().Initialize();
				}
				else
				{
					// 空セルを生成
					GameObject cell = grid.gameObject.CreateAddChild( emptyCell );
					// Otherwise a create cell already exists, so one empty cell at sibling index 7
					// takes the freed slot. For example, 5 decks give 9 cells, and one deletion
					// leaves 8, so an empty cell is added.
					cell.transform.SetSiblingIndex( 7 );
					otherCellList.Add( cell );
				}
			}
		}

		// デッキセルのドラッグ機能の有効化・無効化
		public void SetEnableDeckCell( bool isEnable )
		{
			// Each deck cell is expected to carry a DeckDragTrigger; a missing one gives null
			// here.
			var dragTriggers = deckCellList.Select( cell => cell.gameObject.GetComponent<DeckDragTrigger>() ).ToList();
			dragTriggers.ForEach( script => {
				script.enabled = isEnable;
			} );
		}

		// ボタンの有効化・無効化
		public void SetEnableButtons( bool isEnable )
		{
			// Forwards to the controller singleton, which passes it on to the UI manager.
			DeckListController.Instance.SetEnableButtons(isEnable);
		}

		public ReadOnlyCollection<DeckCell> GetDeckCells()
		{
			// A read-only view over the live list, so it reflects later changes.
			return deckCellList.AsReadOnly();
		}
	}
}
