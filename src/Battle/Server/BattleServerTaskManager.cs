/*
 * Runs queued server tasks one at a time, in list order. Each Update takes the head task and
 * drives it through its Entry, Exec, Leave and End states, staying on it while OnExec returns
 * false and removing it once it reports End. Tasks can be appended, or inserted just before or
 * after another queued task; a null or missing reference task falls back to appending. After Lock,
 * all three add methods ignore new tasks, while already queued ones keep running.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Battle.Server
{
	public class BattleServerTaskManager
	{
		//============================================================================================================================
		//  定数
		//============================================================================================================================
		public enum ETaskState
		{
			None = 0 ,
			Working ,
		};

		//============================================================================================================================
		//  変数
		//============================================================================================================================
		private ServerTaskBase m_CurrentTask;
		private List<ServerTaskBase> m_TaskList = new List<ServerTaskBase>();
		private bool m_IsLock;

		//============================================================================================================================
		//  パブリック関数
		//============================================================================================================================

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public BattleServerTaskManager()
		{
			m_IsLock = false;
		}

		/// <summary>
		/// 更新処理
		/// </summary>
		public void Update()
		{
			// The state checks run in sequence within one call. A task whose OnEntry moves it to
			// Exec therefore gets OnExec in the same Update, and one that reaches End is removed
			// in that same call.
			m_CurrentTask = TopTask();
			if ( m_CurrentTask != null )
			{
				// TaskのStateを見る Endだったら、Removeして次へ
				if ( m_CurrentTask != null && m_CurrentTask.State == ServerTaskBase.TaskState.Entry ) { m_CurrentTask.OnEntry(); }
				if ( m_CurrentTask != null && m_CurrentTask.State == ServerTaskBase.TaskState.Exec )
				{
					// Returning here leaves the task at the head, still in Exec, so OnExec is
					// called again on the next Update.
					if ( m_CurrentTask.OnExec() == false )
					{
						return;
					}
				}
				if ( m_CurrentTask != null && m_CurrentTask.State == ServerTaskBase.TaskState.Leave ) { m_CurrentTask.OnLeave(); }
				// Only the task read as head this frame is removed, so a task that reaches End
				// elsewhere still waits for its turn at the head.
				if ( m_CurrentTask != null && m_CurrentTask.State == ServerTaskBase.TaskState.End ) { m_TaskList.Remove( m_CurrentTask ); }
			}
		}

		/// <summary>
		/// タスク登録
		/// </summary>
		public void AddTask( ServerTaskBase task )
		{
			if( m_IsLock)
			{
				return;
			}

			m_TaskList.Add( task );
		}

		/// <summary>
		/// 指定したタスクを直前に差し込む
		/// </summary>
		public void AddTaskInterruptFront( ServerTaskBase baseTask , ServerTaskBase addTask )
		{
			if( m_IsLock)
			{
				return;
			}

			// 差し込み対象のタスクがない場合は追加だけして終了する
			if ( baseTask == null )
			{
				Debug.Log( "baseTask is null" );
				AddTask( addTask );
				return;
			}

			int index = m_TaskList.IndexOf( baseTask );
			if ( index == -1 )
			{
				Debug.Log( "baseTask not found for TaskList" );
				AddTask( addTask );
				return;
			}

			// Inserting at the found index puts addTask just ahead of baseTask. If baseTask is the
			// head, addTask becomes the head and the next Update runs it, even if baseTask was
			// part-way through Exec.
			m_TaskList.Insert( index , addTask );
		}

		/// <summary>
		/// 指定したタスクを直後に差し込む
		/// </summary>
		public void AddTaskInterruptBehind( ServerTaskBase baseTask , ServerTaskBase addTask )
		{
			if( m_IsLock)
			{
				return;
			}

			// 差し込み対象のタスクがない場合は追加だけして終了する
			if( baseTask == null )
			{
				Debug.Log( "baseTask is null" );
				AddTask( addTask );
				return;
			}

			int index = m_TaskList.IndexOf( baseTask );
			if( index == -1 )
			{
				Debug.Log( "baseTask not found for TaskList" );
				AddTask( addTask );
				return;
			}

			// With [A,B,C] and B as base, the insert goes at 2, giving [A,B,X,C]. With C as base,
			// the task is appended, giving [A,B,C,X].
			if( index < m_TaskList.Count - 1 )
			{
				// 一番後ろでなければ、次のインデックスに追加
				m_TaskList.Insert( index + 1 , addTask );
			}
			else
			{
				// 一番後ろならAddTask
				AddTask( addTask );
			}
		}

		/// <summary>
		/// リストの先頭を返す
		/// </summary>
		public ServerTaskBase TopTask()
		{
			if ( m_TaskList.Count > 0 )
			{
				return m_TaskList[0];
			}
			return null;
		}

		/// <summary>
		/// 先頭のタスク除去
		/// </summary>
		void RemoveTopTask()
		{
			if ( m_TaskList.Count > 0 )
			{
				m_TaskList.RemoveAt( 0 );
			}
		}

		/// <summary>
		/// カレントタスク消去
		/// </summary>
		public void CurrentTaskClear()
		{
			m_CurrentTask = null;
		}

		/// <summary>
		/// タスクリスト消去
		/// </summary>
		public void Clear()
		{
			m_TaskList.Clear();
		}

		/// <summary>
		/// 新規タスク登録のロック
		/// </summary>
		public void Lock()
		{
			m_IsLock = true;
		}
	}
}
