// Stands in for the game's server: staticData.get answers {topic:{etag, data}} for each requested topic
// from the JSON files in GameServer/data (a topic whose etag the client already holds comes back without data).
using System;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Server
	{
		void AddStaticDataCommands()
		{
			On("staticData.get", (c, p) =>
			{
				var result = new JObject();
				JObject query = p["query"] as JObject ?? new JObject();
				foreach (JProperty topic in query.Properties())
				{
					JToken data = Static(topic.Name);
					if (data == null)
						continue;
					string etag = Etag(data);
					var entry = new JObject { { "etag", etag } };
					entry["data"] = (string)topic.Value == etag ? null : data;
					result[topic.Name] = entry;
				}
				return result;
			});
		}

		/// <summary>A stable etag (FNV-1a of the topic's JSON), so a client's cache stays valid across runs.</summary>
		static string Etag(JToken data)
		{
			uint hash = 2166136261;
			foreach (char ch in data.ToString(Newtonsoft.Json.Formatting.None))
				hash = (hash ^ ch) * 16777619;
			return hash.ToString("x8");
		}
	}
}
