/*
 * Keeps battle-wide server state outside the decks: a freeze flag cleared by UnFreeze, a first
 * seed that stays -1 until set, per-player mulligan completion, and two FIFO queues of integer
 * lists for target and intercept instructions.
 */
using System;
using System.Collections.Generic;

namespace Battle.Server
{
	[Serializable]
	public class ServerOtherInfo
	{
		public ServerOtherInfo()
		{
			m_Freeze = true;
			m_FirstSeed = -1;
			m_IsMulliganEnd = new bool[2];
		}

		public void UnFreeze ()
		{
			m_Freeze = false;
		}
	
		public bool Freeze { get { return m_Freeze; } }

		public void SetFirstSeed (int value) { m_FirstSeed = value; }
		public int FirstSeed { get { return m_FirstSeed; } }

		public List<KeyMulligan> MulliganCall { get { return m_MulliganCall; } }

		/// <summary>
		/// Only players 0 and 1 exist; other indices throw, and IsMulliganEnd is true only after
		/// both have been set to true.
		/// </summary>
		public void SetIsMulliganEnd (int player, bool value) { m_IsMulliganEnd[player] = value; }
		public bool IsMulliganEnd { get { return (m_IsMulliganEnd[0] && m_IsMulliganEnd[1]); } }

		
		public void AddTargetList (int[] value)
		{
			var list = new List<int>();
			for (int i = 0; i < value.Length; i++)
			{
				list.Add(value[i]);
			}
			m_TargetList.Add(list);
		}
		
		public List<int> DequeueTargetList
		{
			get
			{
				// Reading this property consumes the oldest list, so each read returns a different
				// entry; on an empty queue the index throws, so check IsTargetList first.
				List<int> targetList = m_TargetList[0];
				m_TargetList.RemoveAt(0);
				return targetList;
			}
		}
		
		public bool IsTargetList { get { return (m_TargetList.Count > 0); } }
		
		public void AddInterceptList (int[] value)
		{
			var list = new List<int>();
			for (int i = 0; i < value.Length; i++)
			{
				list.Add(value[i]);
			}
			m_InterceptList.Add(list);
		}
		
		public List<int> DequeueInterceptList
		{
			get
			{
				// Same consuming read as DequeueTargetList; check IsInterceptList first.
				List<int> interceptList = m_InterceptList[0];
				m_InterceptList.RemoveAt(0);
				return interceptList;
			}
		}
		
		public bool IsInterceptList { get { return (m_InterceptList.Count > 0); } }

		//
		// Mulligan
		//
		public class KeyMulligan
		{
			public bool IsDone { get; private set; }
			public int Time { get; private set; }
			public KeyMulligan(bool isDone, int time)
			{
				IsDone = isDone;
				Time = time;
			}
		}
		private List<KeyMulligan> m_MulliganCall = new List<KeyMulligan>();
		

		// 先攻保存.
		private bool m_Freeze;
		private int m_FirstSeed;
		private bool[] m_IsMulliganEnd;

		// Server側ターゲット指示 保存
		private List<List<int>> m_TargetList = new List<List<int>>();
		private List<List<int>> m_InterceptList = new List<List<int>>();
	}
}
