/*
 * Holds an editable copy of one deck: its cards grouped into entries with counts, plus its agent
 * ID, custom ID, name and a UserDeckInfo for saving. A deck can start empty for an invalid ID, be
 * loaded through the Alralin user data manager, be built from an IDeck, or be deep-copied from
 * another UserDeckData. Every path ends in SetParam, which also builds a new UserDeckInfo. That
 * UserDeckInfo's WorkList is the same list object as DeckCardInfos, so edits through either one
 * show in both. UserDeckInfo keeps a working list and a serialized array, and UpdateSaveData and
 * UpdateWorkList copy between them.
 */
using System.Collections.Generic;
using System.Linq;
using Alralin.Modules.Managers;
using Alralin.Modules.Data.Enums;

namespace DeckEdit {
	[System.Serializable]
	public class UserDeckData {

	    /// <summary>
	    /// Defaults to 1, the same agent that SetParam is given for an empty deck.
	    /// </summary>
	    private int m_AgentID = 1; //自分のエージェントID

	    private int m_DeckID;
	    private int m_CustomID;
	    private string m_DeckName;

	    [UnityEngine.SerializeField]
	    private UserDeckInfo m_UserDeckInfo;

	    public List<EditDeckCardInfo> DeckCardInfos { get; set; }
	    public Alralin.Modules.Data.interfaces.IDeck Deck { get; private set; }
	    public UserDeckType DeckType { get; private set; }

	    public int deckID {
	        // While no IDeck is attached, the getter hides the stored ID. For example, a deck
	        // built with INVALID_DECK_ID and then given SetPosition(3) still reports
	        // INVALID_DECK_ID.
	        get { return Deck == null ? DeckEditDefine.INVALID_DECK_ID : m_DeckID; }
	        private set { m_DeckID = value; }
	    }
	    public int agentID {
	        get { return m_AgentID; }
	        set { m_AgentID = value; }
	    }

	    public int customID {
	        get { return m_CustomID; }
	        set { m_CustomID = value; }
	    }

	    public string DeckName {
	        get { return m_DeckName; }
	        set { m_DeckName = value; }
	    }

	    /// <summary>
	    /// AGに届けるデータ
	    /// </summary>
	    public UserDeckInfo UserDeckInfo {
	        get { return m_UserDeckInfo; }
	        set { m_UserDeckInfo = value; }
	    }

	    public UserDeckData() {

	    }

	    /// <summary>
	    /// 指定したデッキIDとゲームタイプからデータを作成
	    /// </summary>
	    public UserDeckData(int deckId, General.GAME_TYPE gameType) {

            UnityEngine.Debug.Log(string.Format("UserDeckData deckId{0} : gameType{1}", deckId, gameType));
            //デッキタイプの作成
	        DeckType = gameType == General.GAME_TYPE.NORMAL ? UserDeckType.Normal : UserDeckType.Event;

	        if(deckId == DeckEditDefine.INVALID_DECK_ID) {
	            // An invalid ID leaves Deck null and produces an empty deck with agent 1, custom
	            // ID 0 and an empty name.
	            SetParam(deckId, 1, 0, string.Empty, new List<EditDeckCardInfo>());
	        }
	        else {
	            Deck = Alralin.Modules.Managers.UserDataManager.Instance.LoadDeck(DeckType, deckId);
	            SetDeckParam(Deck);
	        }

	    }

	    /// <summary>
	    /// 指定したIDからデータを作成
	    /// </summary>
	    public UserDeckData(Alralin.Modules.Data.interfaces.IDeck deck) {
	        Deck = deck;
	        SetDeckParam(deck);
	    }

	    /// <summary>
	    /// 現在のデッキの設定値
	    /// </summary>
	    public UserDeckData(UserDeckData deckData) {
	        CopyDeckData(deckData);
	    }

	    /// <summary>
	    /// デッキデータ
	    /// </summary>
	    private void SetDeckParam(Alralin.Modules.Data.interfaces.IDeck Deck) {
	        List<EditDeckCardInfo> adeckCardInfo = new List<EditDeckCardInfo>();
	        var dataList = Deck.Cards;

	        for (var i = 0; i < dataList.Count; i++) {
	            EditDeckCardInfo info = new EditDeckCardInfo(dataList[i]);
	            info.DefaultUserSetting();

	            // Entries are merged by CardIdArt. The first card with a given art is added, and
	            // each later card with the same art only increments that entry's PossesionCount.
	            // For example, three cards sharing one art give a single entry whose count was
	            // raised twice.
	            var data = adeckCardInfo.Where(tmp => tmp.UserCard.CardIdArt == info.UserCard.CardIdArt).FirstOrDefault();
	            if (data != null) {
	                data.PossesionCount++;
	            }
	            else {
	                adeckCardInfo.Add(info);
	            }
	        }

	        // The deck's JokerAbilityId becomes this object's customID.
	        SetParam(Deck.DeckId, Deck.AgentId, Deck.JokerAbilityId, Deck.Name, adeckCardInfo);
	    }

	    private void SetParam(int deckId, int agentId, int customId, string deckName, List<EditDeckCardInfo> cardInfos) {
	        // This goes through the private setter, so the ID is stored even when Deck is null.
	        // The getter still hides it in that case.
	        deckID = deckId;
	        agentID = agentId;
	        customID = customId;
	        DeckName = deckName;
	        DeckCardInfos = cardInfos;

	        m_UserDeckInfo = new UserDeckInfo();
	        // The list is shared, not copied. Saving still needs UpdateSaveData to snapshot it
	        // into the serialized array.
	        m_UserDeckInfo.WorkList = DeckCardInfos;

	    }

	    /// <summary>
	    /// 変更内容を反映
	    /// </summary>
	    public void CopyDeckData(UserDeckData origin) {
	        List<EditDeckCardInfo> adeckCardInfo = new List<EditDeckCardInfo>();
	        for (var i = 0; i < origin.DeckCardInfos.Count; i++) {
	            // Each entry is cloned, so edits to this copy do not change the origin's entries.
	            // Deck itself is the same reference as the origin's.
	            adeckCardInfo.Add(origin.DeckCardInfos[i].Clone());
	        }

	        Deck = origin.Deck;
	        SetParam(origin.deckID, origin.agentID, origin.customID, origin.DeckName, adeckCardInfo);

	    }

	    public int GetTotalCardNum() {
	        // Totals the per-entry counts; a null list counts as 0.
	        return DeckCardInfos == null ? 0 : DeckCardInfos.Sum(info => info.PossesionCount);
	    }

	    public void SetPosition(int position) {
	        // Writes the backing field directly. The value becomes visible through deckID only
	        // while Deck is not null.
	        m_DeckID = position;
	    }
	}


	#region type def

	[System.Serializable]
	public class UserDeckInfo {

	    /// <summary>
	    /// セーブ用
	    /// </summary>
	    [UnityEngine.SerializeField]
	    private EditDeckCardInfo[] m_EditDeckCardInfos;

	    /// <summary>
	    /// 編集データ
	    /// </summary>
	    private List<EditDeckCardInfo> m_WorkList;

	    public UserDeckInfo() {
	        m_WorkList = new List<EditDeckCardInfo>();
	    }

	    public List<EditDeckCardInfo> WorkList {
	        get { return m_WorkList; }

	        set { m_WorkList = value; }
	    }

	    /// <summary>
	    /// 編集データ更新
	    /// </summary>
	    public void UpdateWorkList(List<EditDeckCardInfo> list = null ) {

	        // With no argument, the working list is rebuilt from the saved array. That array must
	        // already be set, or the List constructor throws on null.
	        m_WorkList = list == null ? new List<EditDeckCardInfo>(m_EditDeckCardInfos) : list;

	    }

	    /// <summary>
	    /// セーブデータ更新
	    /// </summary>
	    public void UpdateSaveData(EditDeckCardInfo[] list = null) {
	        // With no argument, the save array becomes a snapshot of the current working list.
	        // Later edits to the list do not reach the array until this is called again.
	        m_EditDeckCardInfos = list == null ? WorkList.ToArray() : list;
	    }

	    public int GetTotalCardNum() {
	        return WorkList.Sum(info => info.PossesionCount);
	    }

	}

	#endregion
}
