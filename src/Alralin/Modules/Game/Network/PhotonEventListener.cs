/*
 * Declares the game events a listener exposes, each a plain EventHandler, plus a list of replay
 * history entries. The class only declares these. Subscribers attach handlers, and the class
 * decides when each event fires and what the list holds.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Alralin.Modules.Replay;
using Alralin.Modules.Replay.Data;

namespace Alralin.Modules.Game.Network {
	/**
	 * ゲーム内のイベントリスナ.
	 */
	public class PhotonEventListener : IEventListener {
		// イベント.
		public event EventHandler DeckEntry;
		public event EventHandler Mulligan;
		public event EventHandler CheckMulliganNum;
		public event EventHandler Surrender;
		public event EventHandler TurnEnd;
		public event EventHandler UnitDrive;
		public event EventHandler UnitAttack;
		public event EventHandler UnitEvolve;
		public event EventHandler UnitBlock;
		public event EventHandler UnitEvacuation;
		public event EventHandler UnitTarget;
		public event EventHandler InterceptIsUse;
		public event EventHandler AutoAttack;
		public event EventHandler TriggerZoneSet;
		public event EventHandler HandDiscard;
		public event EventHandler HandUse;
		public event EventHandler HandOverride;
		public event EventHandler CardSelect;
		public event EventHandler CheckFirstSeed;
		public event EventHandler DirectionEnd;
		public event EventHandler ParameterCheck;
		public event EventHandler ParameterCheckResult;
		public event EventHandler DisConnectionResult;

		/// <summary>
		/// Anyone can read History, but only this class can assign a new list. Callers can still
		/// add to or remove from the list they get back.
		/// </summary>
		public List<ReplayHistory> History{ get; private set; }
	}

}
