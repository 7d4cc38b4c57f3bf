using System;
using Alralin.Modules.StaticData.Data;
using UnityEngine;
using Dortario.Utils.Logger;
using Alralin.Modules.Data.interfaces;
using System.Runtime.CompilerServices;
using Alralin.Modules.StaticData.Types;

namespace Alralin.Modules.Data.Mock
{
	/// <summary>
	/// Mock daily mission.
	/// </summary>
	public class MockDailyMission : IMissionDaily
	{
		#region Constructors
		
		/// <summary>
		/// Mocks the daily mission.
		/// </summary>
		/// <param name="id">Identifier.</param>
		/// <param name="description">Description.</param>
		/// <param name="classification">Classification.</param>
		/// <param name="normal">Normal.</param>
		/// <param name="pickup">Pickup.</param>
		/// <param name="displayType">Display type.</param>
		/// <param name="group">Group.</param>
		/// <param name="backgroundImage">Background image.</param>
		/// <param name="agentId">Agent identifier.</param>
		/// <param name="scene">Scene.</param>
		public MockDailyMission(int id, MissionDescription description, string classification, 
		                        DailyData normal, DailyData pickup, int displayType, 
		                        MissionGroup group, int backgroundImage, int agentId, int scene )
		{
			Id = id;
			Description = description;
			Classification = classification;
			Normal = normal;
			PickUp = pickup;
			DisplayType = displayType;
			Group = group;
			BackgroundImage = backgroundImage;
			AgentId = agentId;
			Scene = scene;
			// new DateTime() is DateTime.MinValue, so both the start and the end sit at the same
			// earliest instant.
			StartAt = new DateTime();
			EndAt = new DateTime();
		}
		
		#endregion

		#region IMissionDaily implementation

		/// <summary>
		/// Gets the identifier.
		/// </summary>
		/// <value>The identifier.</value>
		public int Id
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the description.
		/// </summary>
		/// <value>The description.</value>
		public MissionDescription Description
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the classification.
		/// </summary>
		/// <value>The classification.</value>
		public string Classification
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the normal.
		/// </summary>
		/// <value>The normal.</value>
		public DailyData Normal
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the pick up.
		/// </summary>
		/// <value>The pick up.</value>
		public DailyData PickUp
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the type of the display.
		/// </summary>
		/// <value>The type of the display.</value>
		public int DisplayType
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the group.
		/// </summary>
		/// <value>The group.</value>
		public MissionGroup Group
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the background image.
		/// </summary>
		/// <value>The background image.</value>
		public int BackgroundImage
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the agent identifier.
		/// </summary>
		/// <value>The agent identifier.</value>
		public int AgentId
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the scene.
		/// </summary>
		/// <value>The scene.</value>
		public int Scene
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the start at.
		/// </summary>
		/// <value>The start at.</value>
		public DateTime StartAt
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the end at.
		/// </summary>
		/// <value>The end at.</value>
		public DateTime EndAt
		{
			get;
			private set;
		}

		/// <summary>
		/// Displays the description.
		/// </summary>
		/// <returns>The description.</returns>
		/// <param name="language">Language.</param>
		/// <param name="type">Type.</param>
		public string DisplayDescription(string language, MissionDailyType type)
		{ 
			// Always returns the same fixed text, whatever the language or type.
			return "A Display Description"; 
		}

		#endregion
	}
}
