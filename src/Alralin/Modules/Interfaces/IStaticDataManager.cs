/*
 * Read-only access to static game data: cards and card costs, agents, jokers, decks, abilities,
 * packs, ranks, shop products and limits, missions and ranking schedules. Calls return either a
 * ReadOnlyCollection or a single entry looked up by key, and none of them takes a callback.
 */
using System;
using Alralin.Modules.Deck.Types;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.StaticData.Types;
using System.Collections.ObjectModel;

namespace Alralin.Modules.Interfaces
{
    public interface IStaticDataManager
    {
        /// <summary>
        /// Both parameters are optional, so a call with no arguments passes a null filter and
        /// allCards set to false.
        /// </summary>
        ReadOnlyCollection<int> GetCardIds( Func<ICard, bool> filter = null, bool allCards = false);
        ICard GetCard(int cardId);
        ReadOnlyCollection<ICardRp> GetCardRP();
        /// <summary>
        /// The cost is looked up from four enum keys: discharge version, type, rarity and action.
        /// </summary>
        int GetCardCost(CardDischargeVersion version, CardRpType type, CardRpRarity rarity, CardRpAction action);
        ReadOnlyCollection<int> GetAgentIds();
        IAgent GetAgent(int agentId);
        ReadOnlyCollection<IJoker> GetJokers();
        IJoker GetJoker(int jokerId, int customId);
        IDecks LoadDecks(StaticDeckType type);
        ReadOnlyCollection<int> GetAbilityIds();
        /// <summary>
        /// An ability can be found either by name or by numeric id.
        /// </summary>
        IAbility GetAbility(string abilityName);
        IAbility GetAbility(int id);
        ReadOnlyCollection<IPack> GetPacks();
        IPack GetPack(int packId);
        ReadOnlyCollection<IRank> GetRanks();
        ReadOnlyCollection<IShopProducts> GetProducts();
        ReadOnlyCollection<IShopLimit> GetShopLimits();
        ReadOnlyCollection<IShopProduct> GetShopProducts();
        ReadOnlyCollection<IMissionNormal> GetMissionsNormal();
        ReadOnlyCollection<IMissionDaily> GetMissionsDaily();
        IMissionNormal GetMissionNormal(int id);
        IMissionDaily GetMissionDaily(int id);
        ReadOnlyCollection<IRankingSchedule> GetRankingApSchedule();
    }
}
