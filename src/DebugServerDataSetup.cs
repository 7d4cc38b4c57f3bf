/*
 * Points the user-data and static-data managers at the given data source, then writes three
 * console reports: every card id and name from the static data, each owned card with its number,
 * name and count, and deck 0 of the normal deck type with its agent, joker ability and cards.
 */
using Alralin.Modules.Data.Enums;
using Alralin.Modules.StaticData.Types;
using Alralin.Modules.Managers;

public class DebugServerDataSetup
{
  public void Setup(DataSource source)
  {
    // ユーザーデータのセット
    var user = UserDataManager.Instance;
    // Both managers get the source before any reads below, since all three reports read through
    // them.
    user.SetSource(source);

    // スタティックデータのセット
    var staticData = StaticDataManager.Instance;
    staticData.SetSource(source);

    // カード一覧の出力
    string log = string.Empty;
    // Each report is built into one string and written with a single log call, so each section
    // appears as one console entry.
    var cardIds = StaticDataManager.Instance.GetCardIds(null, false);
    for (int i = 0; i < cardIds.Count; i++)
    {
      var card = StaticDataManager.Instance.GetCard(cardIds[i]);
      log += string.Format("ID [{0}] : {1}\n", card.CardId, card.Name);
    }
    UnityEngine.Debug.Log(log);

    // 所持カードの出力
    log = string.Empty;
    var inventory = UserDataManager.Instance.Inventory;
    var userCards = inventory.LoadAllCards();
    foreach (int key in userCards.Keys)
    {
      var userCard = userCards[key];
      log += string.Format("ID [{0}] No[{1}] : {2} * {3}\n", userCard.CardId, userCard.CardData.CardNum, userCard.CardData.Name, userCard.Count);
    }
    UnityEngine.Debug.Log(log);

    // デッキの出力
    log = string.Empty;
    var deck = user.LoadDeck(UserDeckType.Normal, 0);
    log += string.Format("ID [{0}] : agentID {1} : customID {2}\n", deck.DeckId, deck.AgentId, deck.JokerAbilityId);
    var deckCards = deck.Cards;
    for (int i = 0; i < deckCards.Count; i++)
    {
      var card = staticData.GetCard(deckCards[i]);
      log += string.Format("ID [{0}] : {1}\n", card.CardId, card.Name);
    }
    UnityEngine.Debug.Log(log);
  }
}
