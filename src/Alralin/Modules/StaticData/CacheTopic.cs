/*
 * Keeps a disk cache of static JSON topics keyed by an etag string; when a response has no data
 * for a topic or repeats the stored tag, the local copy is used. CachedTopic stores each topic as
 * two files under Path, one holding the tag and one holding the data. CachedTopics walks a
 * response on a worker thread and either saves fresh data or loads cached data for each topic. It
 * then gathers the results under each topic's Name in OutputJson before the callback runs.
 */
using System;
using System.Collections;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Dortario.Utils.Logger;
using Task = Dortario.Utils.Task;

namespace Alralin.Modules.StaticData {

	public class CachedTopic {

		/// <summary>
		/// Both file names are built from Name, not Topic, so two topics that share a Name share
		/// files.
		/// </summary>
		const string filePathETag = "{0}/static-{1}-id.json";
		const string filePathData = "{0}/static-{1}.json";

		public CachedTopic(string name, string topic) {
			Name = name;
			Topic = topic;
			// Defaults to Unity's temporary cache folder.
			Path = Application.temporaryCachePath;
		}

		public CachedTopic(string path, string name, string topic) {
			Name = name;
			Topic = topic;
			Path = path;
		}

		public string Path { get; private set; }

		public string Name { get; private set; }

		public string Topic { get; private set; }

		/// <summary>
		/// Returns the stored tag only when both the tag file and the data file exist; otherwise it
		/// returns an empty string.
		/// </summary>
		public string GetEtag () {

			string cachedETagPath = string.Format(filePathETag, Path, Name);

			string cachedDataPath = string.Format(filePathData, Path, Name);
			
			// Do the ETag and the data file exists
			if (System.IO.File.Exists(cachedETagPath) && System.IO.File.Exists(cachedDataPath)) {
				// Load ETag file
				using (System.IO.StreamReader file = System.IO.File.OpenText(cachedETagPath))
				using (JsonTextReader headerReader = new JsonTextReader(file)) {
					JToken cachedHeader = JToken.ReadFrom(headerReader);
					
					return cachedHeader["etag"].ToString();
				}
			}

			return string.Empty;
		}

		/// <summary>
		/// Returns null when there is no data file, and CachedTopics puts that null into the output
		/// for such a topic.
		/// </summary>
		public JToken Load () {

			string cachedDataPath = string.Format(filePathData, Path, Name);
			
			// Does the data file exist
			if (System.IO.File.Exists(cachedDataPath)) {
				// Load data file
				using (System.IO.StreamReader file = System.IO.File.OpenText(cachedDataPath))
				using (JsonTextReader cachedDataJson = new JsonTextReader(file)) {
					return JToken.ReadFrom(cachedDataJson);
				}
			}
			
			return null;
		}

		/// <summary>
		/// Writes the tag file first and then the data file; File.CreateText replaces any existing
		/// content.
		/// </summary>
		public void Save (string etag, JToken data) {
			string cachedETagPath = string.Format(filePathETag, Path, Name);
			using(System.IO.StreamWriter file = System.IO.File.CreateText(cachedETagPath))
			using(JsonTextWriter writer = new JsonTextWriter(file)) {
				JObject o = new JObject();
				o["etag"] = new JValue(etag);
				o.WriteTo(writer);
			}

			string cachedDataPath = string.Format(filePathData, Path, Name);
			using(System.IO.StreamWriter file = System.IO.File.CreateText(cachedDataPath))
			using(JsonTextWriter writer = new JsonTextWriter(file)) {
				data.WriteTo(writer);
			}
		}
	}

	public class CachedTopics {

		public CachedTopics (System.Collections.Generic.List<CachedTopic> topics, JToken result) {
			Topics = topics;
			InputJson = result;
		}

		public System.Collections.Generic.List<CachedTopic> Topics { get; private set; }

		public JToken InputJson { get; private set; }

		/// <summary>
		/// Set by the worker thread at the end of ParsingTask, so read it only once the AsyncLoad
		/// callback has run.
		/// </summary>
		public JToken OutputJson { get; set; }
	
		public void AsyncLoad (Action callback) {
			Task task = new Task(StartLoading(this), false);
			task.Finished += delegate {
				callback();
			};
			
			task.Start();
		}
		
		/// <summary>
		/// Runs ParsingTask on a new thread and yields each step until it has stopped or aborted,
		/// so Finished follows the end of loading.
		/// </summary>
		IEnumerator StartLoading (CachedTopics cachedTopics) {
			Thread thread = new Thread(ParsingTask); 
			thread.Start(cachedTopics);

			while(thread.ThreadState != ThreadState.Stopped && thread.ThreadState != ThreadState.Aborted) {
				yield return null;
			}

			yield break;
		}
		
		/// <summary>
		/// Topics absent from the response are skipped and left out of the output. The response is
		/// changed in place, because cached data replaces each reused topic's data entry.
		/// </summary>
		void ParsingTask (object data) {
			CachedTopics cachedTopics = data as CachedTopics;
			
			JObject finalData = new JObject();

			try {
				// Loop through all registered Static JSON to check for updated Data
				foreach (CachedTopic topic in cachedTopics.Topics) {

					Log.Debug("[StaticData] started Parsing", topic.Topic);
					if (cachedTopics.InputJson [topic.Topic] == null) continue;

					string newEtag = cachedTopics.InputJson [topic.Topic] ["etag"].ToString();

					// Check if data is valid and its ETag is the same as the local one
					if (cachedTopics.InputJson [topic.Topic] ["data"] == null || topic.GetEtag() == newEtag) {
						// Data will be loaded from cached, load it
						Log.Debug("[StaticData] Load " + topic.Topic + "From Cache: " + newEtag);
						// The cache is used when the response has no data or its tag matches the
						// stored one. For example, a stored tag "abc" with response tag "abc"
						// reads the data file even if data was sent.
						cachedTopics.InputJson [topic.Topic] ["data"] = topic.Load();
					} else {
						// Data is valid but Etag has changed, we need to save the data in the cache
						Log.Debug("[StaticData] Load " + topic.Topic + " From Network: " + newEtag);
						topic.Save(newEtag, cachedTopics.InputJson [topic.Topic] ["data"]);
					}

					// Get Data
					finalData.Add(topic.Name, cachedTopics.InputJson [topic.Topic] ["data"]);
				}
			} catch (Exception e) {
				// Any exception ends the loop, including a repeated Name in finalData.Add. Topics
				// after the failing one are then missing from the output, while earlier ones stay.
				Log.Error(e);
			}

			// Assigned even after a failure, so OutputJson is not null once the thread has
			// finished.
			cachedTopics.OutputJson =  finalData;
		}

	}
}
