/*
 * Checks room handling by creating a room and then leaving it by the id returned from the create
 * call, with the leave started only inside the create callback. An error from either call is
 * passed up and logged by the constructor; otherwise a completion warning is logged.
 */
using System;
using Dortario.Utils.Logger;

using Alralin.Modules.Managers;
using Alralin.Modules.Room.Data;

namespace Alralin.Modules.Tests
{
	public class TestRoomManager
	{
		public TestRoomManager()
		{
			TestCreateRoom((errorCreate) =>
			{
				if (errorCreate != null)
				{
					Log.Error(errorCreate);
					return;
				}
				Log.Warning("[Room] Test Complete !!!");
			});
		}

		private void TestCreateRoom(Action<Exception> callback)
		{
			RoomManager.Instance.Create((roomData, exception) =>
			{
				if (exception != null)
				{
					callback(exception);
					return;
				}

                Log.Warning("RoomId Joined:", roomData.RoomId);

                RoomManager.Instance.Leave(roomData.RoomId, leaveException =>
				{
					if (leaveException != null)
					{
						callback(leaveException);
						return;
					}
                    Log.Warning("RoomId Left:", roomData.RoomId);
					callback(null);
				});
			});
		}
	}
}
