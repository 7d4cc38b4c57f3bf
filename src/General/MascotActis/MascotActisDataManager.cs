/*
 * Loads mascot message records once from a JSON text asset through AssetLoader into a lazily
 * created singleton and filters them by scene. GetTexts reads datas, so SetDataAsObservable must
 * have delivered first.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UniRx;

namespace General.MascotActis
{
		/// <summary>
		/// JsonUtility fills these private fields by name, and the getters expose them read-only.
		/// </summary>
		[Serializable]
		public class MascotActisDataInfo
		{
				[SerializeField]
				int messageID;
				[SerializeField]
				string message;
				[SerializeField]
				int messageCount;
				[SerializeField]
				int actisID;
				[SerializeField]
				int hiddenPosition;
				[SerializeField]
				string[] scene;
				[SerializeField]
				int priority;

				public int MessageID {
						get{ return messageID;}
				}

				public string Message {
						get{ return message;}
				}

				public int MessageCount {
						get{ return messageCount;}
				}

				public int ActisID {
						get{ return actisID;}
				}

				public int HiddenPosition {
						get{ return hiddenPosition;}
				}

				public string[] Scene {
						get{ return scene;}
				}

				public int Priority {
						get{ return priority;}
				}
		}

		[Serializable]
		public class MascotActisData
		{
				public MascotActisDataInfo[] mascotActisDatas;
		}

		public class MascotActisDataManager
		{
				readonly string fileName = "MascotActisData";
				readonly string assetBundlePath = "resources/texts/mascotactisdata.json.asset";

				/// <summary>
				/// The private constructor forces callers to use Instance.
				/// </summary>
				MascotActisDataManager ()
				{
				}

				static MascotActisDataManager instance = null;

				public static MascotActisDataManager Instance {
						get {
								if (instance == null) {
										instance = new MascotActisDataManager ();
								}
								return instance;
						}
				}

				public MascotActisDataInfo[] datas{ get; private set; }

				public System.IObservable<UniRx.Unit> SetDataAsObservable ()
				{
						// Once the data is loaded, this returns a unit at once. Calls made before
						// the first load finishes each start their own load.
						if (datas != null) {
								return UniRx.Observable.ReturnUnit ();
						}

						return SingletonMonoBehaviour<AssetLoader>.Instance.GetAsset<TextAsset> (assetBundlePath, fileName).Select (asset => {
								var data = asset.text;
								// The JSON root must hold an array field named mascotActisDatas.
								datas = JsonUtility.FromJson<MascotActisData> (data).mascotActisDatas;
								return UniRx.Unit.Default;
						});
				}

				public List<MascotActisDataInfo> GetTexts (string sceneName)
				{
						string dataSceneName = ConversionSceneName (sceneName);
						// Keeps the records whose Scene array contains the converted name exactly.
						// For example, "deckeditroot" becomes "deckedit" and matches records
						// listing "deckedit".
						return datas.Where (data => data.Scene.Contains (dataSceneName)).ToList ();
				}

				public List<int> GetWeightTable (List<MascotActisDataInfo> data)
				{
						// Returns distinct priorities in first-seen order; for example, priorities
						// 3, 1, 3 give [3, 1].
						return data.Select (d => d.Priority).Distinct ().ToList ();
				}

				private string ConversionSceneName (string sceneName)
				{
						switch (sceneName) {
						case "deckeditroot":
								return "deckedit";
						default:
								break;
						}
						return sceneName;
				}
		}
}
