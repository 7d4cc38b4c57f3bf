/*
 * Daily mission definition: description, classification, normal and pick-up DailyData, display
 * settings, group, agent, scene and active period; DisplayDescription returns display text for a
 * given language and MissionDailyType.
 */
using UnityEngine;
using Alralin.Modules.StaticData.Data;
using System;

namespace Alralin.Modules.Data.interfaces {
	/// <summary>
	/// 日間ミッションのインターフェース
	/// </summary>
	public interface IMissionDaily {
		int Id { get; }
		MissionDescription Description { get; }
		string Classification { get; }
		DailyData Normal { get; }
		DailyData PickUp { get; }
		int DisplayType { get; }
		MissionGroup Group { get; }
		int BackgroundImage { get; }
		int AgentId { get; }
		int Scene { get; }
		DateTime StartAt { get; }
		DateTime EndAt { get; }

		string DisplayDescription(string language, StaticData.Data.MissionDailyType type);
	}
}
