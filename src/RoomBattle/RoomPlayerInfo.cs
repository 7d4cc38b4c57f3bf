/*
 * Holds one room seat: its side, room user data attached later through SetPlayerData (null until
 * then), and a battle-requested flag that starts false.
 */
using Alralin.Modules.Room.Data;

namespace RoomBattle
{
	public class RoomPlayerInfo
	{
		public RoomPlayerSide RoomPlayerSide { get; private set; }
		private RoomUserData PlayerData { get; set; }
		public bool IsBattleRequested { get; private set; }

		public RoomPlayerInfo(RoomPlayerSide side)
		{
			RoomPlayerSide = side;
			IsBattleRequested = false;
		}

		public void SetPlayerData(RoomUserData playerData) { PlayerData = playerData; }
		public RoomUserData GetPlayerData() { return PlayerData; }

		public void ChangeBattleRequested(bool value) { IsBattleRequested = value; }
	}
}
