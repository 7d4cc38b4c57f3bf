/*
 * Holds the player number for a sender that reports failures through OnError.
 */
using System;

namespace Alralin.Modules.Game.Network {
	public class PhotonEventSender : IEventSender, IEventSenderDebug {
		public event EventHandler<EventSenderException> OnError;

		/** プレイヤー番号. */
		public int PlayerId { get; set; }
	}
}
