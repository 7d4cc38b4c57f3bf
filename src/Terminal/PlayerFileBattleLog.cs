/*
 * Rebuilds the battle history list each time `Initialize` runs. It first clears previously created
 * entries, then shows or hides the list depending on whether any logs exist. Logs are copied and
 * sorted newest first with a chain of comparers, one per date component, where each comparer
 * defers to the next finer one on a tie. Each sorted log then gets a new item instantiated under
 * the layout and filled through `BattleLogItem.SetParam`.
 */
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Managers;
using System;
using System.Collections.Generic;
using UnityEngine;
using General;

namespace Terminal
{
	public class PlayerFileBattleLog : TerminalSubBase
	{
		[SerializeField][Tooltip("履歴リストの親")]
		private GameObject m_ListBase;

		[SerializeField][Tooltip("ログアイテム")]
		private GameObject m_LogItem;

		[SerializeField][Tooltip("レイアウト")]
		private GameObject m_Layout;

		public override void Initialize ()
		{
			var userStats = UserDataManager.Instance.UserStats;

			// 表示物いったん全消し
			foreach( Transform child in m_Layout.transform )
			{
				// Unity's `Destroy` removes objects at the end of the frame, so old items still
				// exist while new ones are added below.
				GameObject.Destroy( child.gameObject );
			}
				
			// With no logs, the controller's Actis element is shown and the list container is
			// hidden instead.
			if( userStats.BattleLogs.Count == 0 )
			{
				SingletonMonoBehaviour<TerminalController>.Instance.PlayerFileController.SetVisibleActis( true );
				m_ListBase.SetActive( false );
			}
			else
			{
				SingletonMonoBehaviour<TerminalController>.Instance.PlayerFileController.SetVisibleActis( false );
				// Sorting a copy leaves the order of `userStats.BattleLogs` itself unchanged.
				var logList = new List< IBattleLog >();
				userStats.BattleLogs.ForEach( log =>
				{
					logList.Add( log );
				} );
				logList.Sort( CompareYear );

				logList.ForEach( log =>
				{
					var addBattleDB = UnityEx.CreateAddChild( m_Layout, m_LogItem );
					addBattleDB.GetComponentInChildren< BattleLogItem >().SetParam( log );
				} );
			}
		}

		/// <summary>
		/// Orders dates descending; for example, with a at 10:05:30 and b at 10:07:00 on the same
		/// day, `CompareMinute` returns 7 - 5 = 2, so b sorts first.
		/// </summary>
		private int CompareYear ( IBattleLog a, IBattleLog b )
		{
			var result = b.Date.Year - a.Date.Year;
			if( result != 0 ){
				return result;
			}

			return CompareMonth( a, b );
		}
		private int CompareMonth ( IBattleLog a, IBattleLog b )
		{
			var result = b.Date.Month - a.Date.Month;
			if( result != 0 ){
				return result;
			}

			return CompareDay( a, b );
		}
		private int CompareDay ( IBattleLog a, IBattleLog b )
		{
			var result = b.Date.Day - a.Date.Day;
			if( result != 0 ){
				return result;
			}

			return CompareHour( a, b );
		}
		private int CompareHour ( IBattleLog a, IBattleLog b )
		{
			var result = b.Date.Hour - a.Date.Hour;
			if( result != 0 ){
				return result;
			}

			return CompareMinute( a, b );
		}
		private int CompareMinute ( IBattleLog a, IBattleLog b )
		{
			var result = b.Date.Minute - a.Date.Minute;
			if( result != 0 ){
				return result;
			}

			return CompareSecond( a, b );
		}
		/// <summary>
		/// Sub-second parts are ignored, so logs equal to the second compare as 0, and `List.Sort`
		/// does not guarantee their relative order.
		/// </summary>
		private int CompareSecond ( IBattleLog a, IBattleLog b )
		{
			return b.Date.Second - a.Date.Second;
		}
	}
}
