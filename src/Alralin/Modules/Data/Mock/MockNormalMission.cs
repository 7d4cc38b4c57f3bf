/*
 * Holds one normal mission whose fields are all passed to the constructor and read through
 * IMissionNormal, except the start and end times, which are fixed.
 */
using System;
using Alralin.Modules.StaticData.Data;
using Alralin.Modules.Data.interfaces;

namespace Alralin.Modules.Data.Mock
{
	public class MockNormalMission : IMissionNormal
	{
		private IMissionNormal missionNormalImplementation;

		public MockNormalMission(int id, MissionDescription description, string classification, MissionRequirement requirement, IReward reward, int displayType,
			MissionGroup group, int backgroundImage, int agentId, int scene)
		{
			this.Id = id;
			this.Description = description;
			this.Classification = classification;
			this.Requirement = requirement;
			this.Reward = reward;
			this.DisplayType = displayType;
			this.Group = group;
			this.BackgroundImage = backgroundImage;
			this.AgentId = agentId;
			this.Scene = scene;
			// new DateTime() is DateTime.MinValue, so StartAt and EndAt are equal and are the
			// earliest representable time for every instance.
			this.StartAt = new DateTime();
			this.EndAt = new DateTime();
		}

		public int Id { get; private set; }

		public MissionDescription Description { get; private set; }

		public string Classification { get; private set; }

		public MissionRequirement Requirement { get; private set; }

		public IReward Reward { get; private set; }

		public int DisplayType { get; private set; }

		public MissionGroup Group { get; private set; }

		public int BackgroundImage { get; private set; }

		public int AgentId { get; private set; }

		public int Scene { get; private set; }

		public DateTime StartAt { get; private set; }

		public DateTime EndAt { get; private set; }
			
		/// <summary>
		/// The language argument is ignored; every call returns the same text.
		/// </summary>
		public string DisplayDescription(string language)
		{
			return "A Display Description";
		}
	}
}
