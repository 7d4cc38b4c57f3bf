/*
 * Regular mission definition, like the daily one but with a single requirement and a reward
 * instead of normal and pick-up data; DisplayDescription returns display text for a given
 * language.
 */
using UnityEngine;
using Alralin.Modules.StaticData.Data;
using System;

namespace Alralin.Modules.Data.interfaces {
	/// <summary>
	/// 通常ミッションのインターフェース
	/// </summary>
	public interface IMissionNormal {
		int Id { get; }
		MissionDescription Description { get; }
		string Classification { get; }
		MissionRequirement Requirement { get; }
		IReward Reward { get; }
		int DisplayType { get; }
		MissionGroup Group { get; }
		int BackgroundImage { get; }
		int AgentId { get; }
		int Scene { get; }
		DateTime StartAt { get; }
		DateTime EndAt { get; }

		string DisplayDescription(string language);
	}
}
