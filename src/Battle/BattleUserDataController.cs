/*
 * Singleton holding battle data for the local player and the opponent, plus a CPU value;
 * single-play mode is reported whenever GameManager's MageNetwork flag is off.
 */
using Alralin.Modules.Managers;

namespace Battle
{
	using UnityEngine;

    public class BattleUserDataController : SingletonMonoBehaviour<BattleUserDataController>
	{
		public int CPU { get; set; }
		BattleUserData m_userDataSelf = new BattleUserData();
		public BattleUserData UserDataSelf
		{
			get
			{
				return m_userDataSelf;
			}
		}

		public bool IsSinglePlayMode
		{
			get
			{
				return !GameManager.Instance.MageNetwork;
			}
		}


		BattleUserData m_userDataOpponent = new BattleUserData();
		public BattleUserData UserDataOpponent
		{
			get
			{
				return m_userDataOpponent;
			}
		}
	}
}
