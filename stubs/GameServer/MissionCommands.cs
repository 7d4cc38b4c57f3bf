// Stands in for the game's server: missions.update (progress by requirement type, with mission.progress /
// mission.complete events) and missions.collect (the reward, once); daily missions reset each UTC day.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Server
	{
		const int InProgress = 0, Completed = 1, Collected = 2;

		void AddMissionCommands()
		{
			On("missions.update", (c, p) =>
			{
				JObject user = Me(c);
				ResetDailyMissions(user);
				foreach (JToken update in (p["updates"] as JArray ?? new JArray()))
					Progress(user, Str(update, "type"), Int(update, "data", 1));
				return true;
			});
			On("missions.collect", (c, p) =>
			{
				JObject user = Me(c);
				string category = Str(p, "category") ?? "normal";
				string id = Str(p, "missionId");
				JToken mission = category == "daily" ? user["userMissions"]["daily"]["missions"][id] : user["userMissions"]["normal"][id];
				if (mission == null || (int)mission["status"] != Completed)
					throw new ServerException(mission != null && (int)mission["status"] == Collected ? "alreadyCollected" : "notCompleted");
				mission["status"] = Collected;
				JToken reward = MissionDefinition(category, id, Bool(mission, "isPickup"))["reward"];
				return GrantReward(user, reward);
			});
		}

		static bool Bool(JToken obj, string key)
		{
			JToken value = obj == null ? null : obj[key];
			return value != null && value.Type == JTokenType.Boolean && (bool)value;
		}

		/// <summary>The static entry holding requirement and reward (a daily mission's normal or pickup part).</summary>
		JToken MissionDefinition(string category, string id, bool pickup)
		{
			if (category == "daily")
				return Static("missions-daily")[id][pickup ? "pickup" : "normal"];
			return Static("missions-normal")[id];
		}

		void Progress(JObject user, string type, int amount)
		{
			string userId = UserId(user);
			foreach (string category in new[] { "normal", "daily" })
			{
				JObject statics = (JObject)Static("missions-" + category);
				JObject own = (JObject)(category == "daily" ? user["userMissions"]["daily"]["missions"] : user["userMissions"]["normal"]);
				foreach (JProperty def in statics.Properties())
				{
					JObject mission = (JObject)own[def.Name];
					if (category == "daily" && mission == null)
						continue;
					JToken part = MissionDefinition(category, def.Name, Bool(mission, "isPickup"));
					if (Str(part["requirement"], "type") != type)
						continue;
					if (mission == null)
						own[def.Name] = mission = new JObject { { "value", 0 }, { "status", InProgress }, { "isPickup", false } };
					if ((int)mission["status"] != InProgress)
						continue;
					int value = (int)mission["value"] + amount;
					mission["value"] = value;
					bool done = value >= Int(part["requirement"], "value", 1);
					if (done)
						mission["status"] = Completed;
					Emit(userId, done ? "mission.complete" : "mission.progress",
						new JObject { { "id", int.Parse(def.Name) }, { "category", category }, { "value", value } });
				}
			}
		}

		/// <summary>Daily missions start afresh on a new UTC day: each one in progress at 0 (the first is the pick-up).</summary>
		void ResetDailyMissions(JObject user)
		{
			JObject daily = (JObject)user["userMissions"]["daily"];
			long dayStart = Now() / 86400 * 86400;
			if (((JObject)daily["missions"]).Count > 0 && (long)daily["lastResetAt"] >= dayStart)
				return;
			var missions = new JObject();
			bool first = true;
			foreach (JProperty def in ((JObject)Static("missions-daily")).Properties())
			{
				missions[def.Name] = new JObject { { "value", 0 }, { "status", InProgress }, { "isPickup", first } };
				first = false;
			}
			daily["missions"] = missions;
			daily["lastResetAt"] = Now();
		}

		/// <summary>Grants a reward ({rp, packs:{cardPacks:[id or {id,count}]}, items}) and returns it as a MageReward.</summary>
		JObject GrantReward(JObject user, JToken reward)
		{
			var packs = new JArray();
			int rp = reward == null ? 0 : Int(reward, "rp");
			JToken cardPacks = reward == null || reward["packs"] == null ? null : reward["packs"]["cardPacks"];
			if (cardPacks != null)
				foreach (JToken pack in cardPacks)
				{
					int id = pack.Type == JTokenType.Object ? Int(pack, "id") : (int)pack;
					int count = pack.Type == JTokenType.Object ? Int(pack, "count", 1) : 1;
					for (int i = 0; i < count; i++)
					{
						GrantPack(user, id);
						packs.Add(id);
					}
				}
			user["userStats"]["rp"] = (int)user["userStats"]["rp"] + rp;
			var items = new JArray();
			if (reward != null && reward["items"] != null)
				foreach (JToken item in reward["items"])
				{
					items.Add(item.DeepClone());
					if (Str(item, "type") == "goldFrame" || Str(item, "type") == "gold")
					{
						JObject gold = (JObject)user["items"]["current"]["gold"];
						gold[Str(item, "id")] = Int(gold, Str(item, "id")) + Int(item, "count", 1);
					}
				}
			return new JObject { { "packs", new JObject { { "cardPacks", packs } } }, { "rp", rp }, { "items", items } };
		}
	}
}
