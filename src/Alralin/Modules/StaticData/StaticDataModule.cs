/*
 * Downloads every static game table from the server in one "get" command and caches the data on
 * disk. It then parses the tables on a background parser and serves them through lookup methods.
 * Load sends each cached topic's etag through Get. CachedTopics then merges the server reply with
 * the cached files. BackgroundParser builds the typed tables, which replace the static fields, and
 * the parser's callback sets State to Ready. The tables are static, so every instance reads the
 * same data, and a new Load replaces them wholesale.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Managers;
using Alralin.Modules.StaticData.Data;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Dortario.MageSDK.MageClient;
using Dortario.MageSDK.Utils;
using Dortario.Utils.Logger;

namespace Alralin.Modules.StaticData
{
    public class StaticDataModule : Module<StaticDataModule>
    {
        /// <summary>
        /// These tables start empty and are only reassigned in the parser callback, so any lookup
        /// made before parsing finishes sees empty collections.
        /// </summary>
        private static Dictionary<int, ICard> cards = new Dictionary<int, ICard>();
        private static Dictionary<int, IAbility> abilities = new Dictionary<int, IAbility>();
        private static List<IJoker> jokers = new List<IJoker>();
        private static List<IPack> packs = new List<IPack>();
        private static Dictionary<int, IMissionDaily> missionsDaily = new Dictionary<int, IMissionDaily>();
        private static Dictionary<int, IMissionNormal> missionsNormal = new Dictionary<int, IMissionNormal>();
        private static List<IRank> ranks = new List<IRank>();
        private static List<ICardRp> cardRp = new List<ICardRp>();
        private static List<INGWord> ngWords = new List<INGWord>();
        private static List<IShopLimit> shopLimits = new List<IShopLimit>();
        private static List<IShopProduct> shopProducts = new List<IShopProduct>();
        private static List<IDobRank> dobRanks = new List<IDobRank>();
        private static List<IRankingSchedule> apRankingSchedules = new List<IRankingSchedule>();
        private static Dictionary<string, IGoldFrameItem> goldFrameItems = new Dictionary<string, IGoldFrameItem>();

        protected override string CommandPrefix { get { return "staticData"; } }
		protected override List<string> Commands { get { return new List<string> { "get" }; } }

		/// <summary>
		/// Setup sets this to Waiting and the parser callback sets it to Ready. It is the only
		/// signal that the tables have been filled.
		/// </summary>
		private ModuleState state;
		/// <summary>
		/// Stored so that the Mage error event handlers, which receive no callback of their own,
		/// can report failures to whoever called Load.
		/// </summary>
		private Action<Exception> LoadCb;

		public ModuleState State { get { return state; } }

		/// <summary>
		/// Does no work apart from marking the module Waiting. It reports success to the callback
		/// straight away, on the same call.
		/// </summary>
		public void Setup(Action<Exception> cb)
		{
		    state = ModuleState.Waiting;
            cb(null);
		}
        private void LoadNetworkError(object sender, EventArgs e)
        {
            LoadDataError(new SetupNetworkException("Mage.SetupNetworkError"));
        }

        private void LoadMaintenanceError(object sender, EventArgs e)
        {
            LoadDataError(new SetupMaintenanceException("Mage.SetupMaintenanceError"));
        }

        /// <summary>
        /// Detaches both Mage handlers before reporting the error, so a later Mage error event does
        /// not call this load's callback again.
        /// </summary>
        private void LoadDataError(Exception error)
        {
            AuthManager.Instance.Mage.SetupNetworkError -= LoadNetworkError;
            AuthManager.Instance.Mage.SetupMaintenanceError -= LoadMaintenanceError;
            LoadCb(error);
        }

		/// <summary>
		/// Subscribes to Mage's network and maintenance errors for the length of the load, so those
		/// failures reach the callback as SetupNetworkException or SetupMaintenanceException.
		/// </summary>
		public void Load(Action<Exception> callback)
		{
            var watch = Stopwatch.StartNew();
            LoadCb = callback;
            AuthManager.Instance.Mage.SetupNetworkError += LoadNetworkError;
            AuthManager.Instance.Mage.SetupMaintenanceError += LoadMaintenanceError;
            // Application.temporaryCachePath is Unity's per-app cache folder. Every topic's cached
            // copy is kept there.
            var cachedDir = Application.temporaryCachePath;
            // Topics built with GetLanguage() get a separate name for each language. Switching
            // languages therefore uses different cached files for card, ability and joker text.
            var cachedTopics = new List<CachedTopic>
            {
                new CachedTopic(cachedDir, "cards", "cards"),
                new CachedTopic(cachedDir, "cardText", "cards-text_" + GameSettings.GetLanguage()),
                new CachedTopic(cachedDir, "cardRp", "cards-rp"),
                new CachedTopic(cachedDir, "abilities", "abilities"),
                new CachedTopic(cachedDir, "abilitiesText", "abilitiesText_" + GameSettings.GetLanguage()),
                new CachedTopic(cachedDir, "jokers", "jokers"),
                new CachedTopic(cachedDir, "jokersText", "jokersText_" + GameSettings.GetLanguage()),
                new CachedTopic(cachedDir, "packs", "cardPacks"),
                new CachedTopic(cachedDir, "missions-daily", "missions-daily"),
                new CachedTopic(cachedDir, "missions-normal", "missions-normal"),
                new CachedTopic(cachedDir, "ranks", "agentRanks"),
                new CachedTopic(cachedDir, "ngWords", "ngWords"),
                new CachedTopic(cachedDir, "shop-spendingLimit", "shop-spendingLimit"),
                new CachedTopic(cachedDir, "shop", "shop"),
                new CachedTopic(cachedDir, "dob-rank", "dob-rank"),
                new CachedTopic(cachedDir, "ranking-ap-schedule", "ranking-ap-schedule"),
                new CachedTopic(cachedDir, "goldFrame", "goldFrame")
            };

            Get(cachedTopics, (error, data) =>
            {
                // A download or command failure goes through LoadDataError, which unhooks the
                // handlers and passes the exception to the callback.
                if (error != null)
                {
                    LoadDataError(error);
                    return;
                }

                Log.Info(String.Format("{0} Static data downloaded after {1}ms", this, watch.ElapsedMilliseconds));
                // Restarting the stopwatch makes the second log line measure parsing time only,
                // not download plus parsing.
                watch.Reset();
                watch.Start();
                new BackgroundParser(data, (BackgroundParserData parsedData) =>
                {
                    // Each table is replaced by the parser's new collection rather than cleared
                    // and refilled, so references taken earlier keep pointing at the old data.
                    cards = parsedData.Cards;
                    cardRp = parsedData.CardRp;
                    abilities = parsedData.Abilities;
                    jokers = parsedData.Jokers;
                    packs = parsedData.Packs;
                    missionsDaily = parsedData.MissionsDaily;
                    missionsNormal = parsedData.MissionsNormal;
                    ranks = parsedData.Ranks;
                    ngWords = parsedData.NGWords;
                    shopLimits = parsedData.ShopLimit;
                    shopProducts = parsedData.ShopProduct;
                    dobRanks = parsedData.DobRank;
                    apRankingSchedules = parsedData.ApRankingSchedules;
                    goldFrameItems = parsedData.GoldFrameItems;

                    Log.Info(String.Format("{0} Static data ready after {1}ms", this, watch.ElapsedMilliseconds));
                    Log.Debug(String.Format("{0} Static Card [count:{1}]", this, cards.Count));
                    Log.Debug(String.Format("{0} Static Card RP [count:{1}]", this, cardRp.Count));
                    Log.Debug(String.Format("{0} Static Ability [count:{1}]", this, abilities.Count));
                    Log.Debug(String.Format("{0} Static Joker [count:{1}]", this, jokers.Count));
                    Log.Debug(String.Format("{0} Static Packs [count:{1}]", this, packs.Count));
                    Log.Info(String.Format("{0} Static Missions Daily [count:{1}]", this, missionsDaily.Count));
                    Log.Info(String.Format("{0} Static Missions Normal [count:{1}]", this, missionsNormal.Count));
                    Log.Debug(String.Format("{0} Static Ranks [count:{1}]", this, ranks.Count));
                    Log.Debug(String.Format("{0} Static NGWords [count:{1}]", this, ngWords.Count));
                    Log.Info(String.Format("{0} Static ShopLimit [count:{1}]", this, shopLimits.Count));
                    Log.Info(String.Format("{0} Static ShopProduct [count:{1}]", this, shopProducts.Count));
                    Log.Debug(String.Format("{0} Static DobRank [count:{1}]", this, dobRanks.Count));
                    Log.Debug(String.Format("{0} Static ApRankSchedule [count:{1}]", this, apRankingSchedules.Count));
                    Log.Debug(String.Format("{0} Static Gold Frame Items [count:{1}]", this, goldFrameItems.Count));
                    state = ModuleState.Ready;
                });
                
                // Runs once the download finishes, without waiting for the parser callback. Code
                // that reads tables right after this callback may still see the previous contents
                // until State becomes Ready.
                LoadCb(null);
            });
		}

        /// <summary>
        /// A missing id logs a warning and returns null, so callers must check the result.
        /// </summary>
        public ICard GetCardById(int id)
        {
            if (!cards.ContainsKey(id))
            {
                Log.Warning(String.Format(this + " Card '{0}' doesn't exist", id));
                return null;
            }

            return cards[id];
        }

        /// <summary>
        /// With a null filter, it returns every key of the card table. Otherwise it returns the
        /// CardId of each card that matches the filter.
        /// </summary>
        public ReadOnlyCollection<int> GetCardIds(Func<ICard, bool> filter)
        {
            if (filter == null)
                return cards.Keys.ToList().AsReadOnly();
            return cards.Values.Where(filter).Select(card => card.CardId).ToList().AsReadOnly();
        }

        public ReadOnlyCollection<ICardRp> GetCardRp()
        {
            return cardRp.AsReadOnly();
        }

        public ReadOnlyCollection<int> GetAbilityIds()
        {
            return abilities.Keys.ToList().AsReadOnly();
        }

        /// <summary>
        /// Uses the dictionary indexer directly, so an unknown id throws KeyNotFoundException
        /// instead of returning null.
        /// </summary>
        public IAbility GetAbilityById(int id)
        {
            return abilities[id];
        }

        /// <summary>
        /// Scans the abilities in order and returns the first one whose name matches exactly. When
        /// nothing matches, First throws, and the catch returns null.
        /// </summary>
        public IAbility GetAbilityByName(string name)
        {
            try
            {
                return abilities.Values.ToList().First(x => x.Name == name);
            }
            catch
            {
                return null;
            }
        }

        public ReadOnlyCollection<IJoker> GetJokers()
        {
            return jokers.AsReadOnly();
        }

        /// <summary>
        /// When multiple jokers are returned, please set the customId
        /// </summary>
        public IJoker GetJoker(int jokerId, int customId = 0)
        {
            // Both ids must match. When no joker matches, First throws, and the catch turns that
            // into null.
            try
            {
                return jokers.First(x => x.JokerId == jokerId && x.CustomId == customId);
            }
            catch
            {
                return null;
            }
        }

        public ReadOnlyCollection<IPack> GetPacks()
        {
            return packs.AsReadOnly();
        }

        public IPack GetPack(int packId)
        {
            try
            {
                return packs.First(x => x.Id == packId);
            }
            catch
            {
                return null;
            }
        }
        
        public ReadOnlyCollection<IRank> GetRanks()
        {
            return ranks.AsReadOnly();
        }
        
        public ReadOnlyCollection<INGWord> GetNGWords()
        {
            return ngWords.AsReadOnly();
        }
        
        /// <summary>
        /// Builds the groups again on every call. Each ProductId gets one ShopProducts, whose name
        /// and category come from the first offer seen with that id. Two offers whose Ids both end
        /// in ".5" give one group holding two offers.
        /// </summary>
        public ReadOnlyCollection<IShopProducts> GetProducts()
        {
            var tmpProducts = new Dictionary<int, IShopProducts>();
            foreach (var product in GetShopProducts())
            {
                if (!tmpProducts.ContainsKey(product.ProductId))
                    tmpProducts.Add(product.ProductId, new ShopProducts(product.ProductId, product.Name, product.Category));
                tmpProducts[product.ProductId].Add(product);
            }

            return tmpProducts.Values.ToList().AsReadOnly();
        }

        public ReadOnlyCollection<IShopProduct> GetShopProducts()
        {
            return shopProducts.AsReadOnly();
        }
        
        public ReadOnlyCollection<IShopLimit> GetShopLimits()
        {
            return shopLimits.AsReadOnly();
        }

        public ReadOnlyCollection<IDobRank> GetDobRank()
        {
            return dobRanks.AsReadOnly();
        }
        
        /// <summary>
        /// Copies the dictionary's values into a new list on every read.
        /// </summary>
        public ReadOnlyCollection<IMissionNormal> NormalMissions
        {
            get { return missionsNormal.Values.ToList().AsReadOnly(); }
        }

        public ReadOnlyCollection<IMissionDaily> DailyMissions
        {
            get { return missionsDaily.Values.ToList().AsReadOnly(); }
        }

        /// <summary>
        /// Does a linear scan of the dictionary by key. A missing id makes First throw, and the
        /// catch returns null.
        /// </summary>
        public IMissionNormal GetNormalMissionById(int id)
        {
            try
            {
                var mission = missionsNormal.First(x => x.Key == id);
                return mission.Value;
            }
            catch
            {
                return null;
            }
        }

        public IMissionDaily GetDailyMissionById(int id)
        {
            try
            {
                var mission = missionsDaily.First(x => x.Key == id);
                return mission.Value;
            }
            catch
            {
                return null;
            }
        }
        
        public ReadOnlyCollection<IRankingSchedule> ApRankingSchedule
        {
            get
            {
                return apRankingSchedules.AsReadOnly();
            }
        }
        
        /// <summary>
        /// Returns the live static dictionary, not a read-only copy.
        /// </summary>
        public Dictionary<string, IGoldFrameItem> GoldFrameItems
        {
            get { return goldFrameItems; }
        }

        /// <summary>
        /// Sends one "get" command whose "query" maps each topic name to its cached etag, so the
        /// reply can cover every topic. JObject.Add throws if two entries share a topic name.
        /// </summary>
        public void Get(List<CachedTopic> data, Action<Exception, JToken> callback)
        {

            var jsonQuery = new JObject();
            foreach (var item in data)
                jsonQuery.Add(item.Topic, new JValue(item.GetEtag()));

            var jsonInput = new JObject { { "query", jsonQuery } };
            Log.Debug(String.Format(this + " Command: Get({0})", jsonInput));
            Command("get", jsonInput, (error, result) =>
            {
                // If the result is null but there is no error, the callback receives two nulls.
                if (error != null || result == null)
                {
                    callback(error, null);
                    return;
                }

                // CachedTopics combines the reply with the cached files. The callback only fires
                // after AsyncLoad completes, passing the merged JSON.
                var cachedTopics = new CachedTopics(data, result);
                cachedTopics.AsyncLoad(() => callback(null, cachedTopics.OutputJson));
            });
        }

        public override string ToString()
        {
            return "[StaticDataModule]";
        }
    }
}
