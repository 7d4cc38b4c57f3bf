/*
 * Holds one battle participant's server-side state and moves cards between its zones: identity,
 * turn side, life, CP, and the library, hand, trigger zone, field, cemetery, trash box, joker and
 * base deck. Draw methods cap a request by the hand's drawable count and, for filtered draws, by
 * how many library cards match. Each card then goes through AddCard, which feeds the local
 * player's mission draw counter before passing the card to the hand. Damage only accumulates in
 * Damage, and LifeReflect later applies it to life. CP changes go through SetCp and
 * CreateCPAction, which refresh hand, trigger zone and field states and queue a CP-change action
 * on the shared BattleServer singleton.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Battle.Server
{
    [System.Serializable]
    public class ServerPlayerInfo
    {
        /// <summary>
        /// Compared against BattleInfo.MyPlayer.Index and OpponentPlayer.Index to decide whether
        /// mission and result counters are fed for this player.
        /// </summary>
        private int m_Index;
        private string m_UserName;
        private int m_UserId;
        private int m_AgentId;
        private bool m_AutoAttackMode;
        private bool m_IsOperation;
        /// <summary>
        /// Side this player acts on. It is passed into the hand and field when cards are added or
        /// driven, and compared with MyPlayer.Turn to choose a shuffle stream.
        /// </summary>
        private Turn m_Turn;
        /// <summary>
        /// Life, kept within 0..7 by both SetLp and LifeReflect.
        /// </summary>
        private int m_Lp;
        private int m_LpStart;
        /// <summary>
        /// Total damage received since the last TurnStart. Unlike LpChangeValue, LifeReflect does
        /// not clear it.
        /// </summary>
        private int m_DamageAll;
        private int m_LpMax;
        /// <summary>
        /// Current CP. UseCP floors it at 0, and HealCP can raise it above CpMax, up to 12, when
        /// the heal is temporary.
        /// </summary>
        private int m_Cp;
        private int m_CpMax;
        private ServerJokerInfo m_JokerInfo;
        private ServerLibraryInfo m_LibraryInfo;
        private ServerCemeteryInfo m_CemeteryInfo;
        private ServerHandInfo m_HandInfo;
        private ServerTriggerZoneInfo m_TriggerZoneInfo;
        private ServerFieldInfo m_FieldInfo;
        private ServerDeck m_BaseDeck;
        /// <summary>
        /// Receives jokers sent toward the cemetery, and is also searched by SearchCardByHandle.
        /// </summary>
        private ServerCardGroupBase m_TrashBoxInfo;

        public ServerPlayerInfo()
        {
            // Every zone starts as an empty new object. Scalar fields keep their defaults until
            // their setters are called.
            m_JokerInfo = new ServerJokerInfo();
            m_LibraryInfo = new ServerLibraryInfo();
            m_CemeteryInfo = new ServerCemeteryInfo();
            m_HandInfo = new ServerHandInfo();
            m_TriggerZoneInfo = new ServerTriggerZoneInfo();
            m_FieldInfo = new ServerFieldInfo();
            m_BaseDeck = new ServerDeck();
            m_TrashBoxInfo = new ServerCardGroupBase();
            LpChangeValue = 0;
        }

        public ServerPlayerInfo(ServerPlayerInfo src)
        {
            // Scalar state is copied field by field. Each zone object is rebuilt through its own
            // copy constructor, so the copy holds its own zone references rather than the
            // source's.
            m_Index = src.m_Index;
            m_UserName = src.m_UserName;
            m_UserId = src.m_UserId;
            m_AgentId = src.m_AgentId;
            m_AutoAttackMode = src.m_AutoAttackMode;
            m_IsOperation = src.m_IsOperation;
            m_Turn = src.m_Turn;
            m_Lp = src.m_Lp;
            LpChangeValue = src.LpChangeValue;
            m_LpStart = src.m_LpStart;
            m_DamageAll = src.m_DamageAll;
            m_LpMax = src.m_LpMax;
            m_Cp = src.m_Cp;
            // m_Cp already equals the argument at this point, so SetCp's mission hook is never
            // reached here. m_CpMax is copied afterwards.
            SetCp(m_Cp);
            m_CpMax = src.m_CpMax;
            m_JokerInfo = new ServerJokerInfo(src.m_JokerInfo);
            m_LibraryInfo = new ServerLibraryInfo(src.m_LibraryInfo);
            m_CemeteryInfo = new ServerCemeteryInfo(src.m_CemeteryInfo);
            m_HandInfo = new ServerHandInfo(src.m_HandInfo);
            m_TriggerZoneInfo = new ServerTriggerZoneInfo(src.m_TriggerZoneInfo);
            m_FieldInfo = new ServerFieldInfo(src.m_FieldInfo);
            m_BaseDeck = new ServerDeck(src.m_BaseDeck);
            m_TrashBoxInfo = new ServerCardGroupBase(src.m_TrashBoxInfo);
        }

        public void SetIndex(int value) { m_Index = value; }
        public int Index { get { return m_Index; } }

        public void SetUserName(string value) { m_UserName = value; }
        public string UserName { get { return m_UserName; } }

        public void SetUserId(int value) { m_UserId = value; }
        public int UserId { get { return m_UserId; } }

        public void SetAgentId(int value) { m_AgentId = value; }
        public int AgentId { get { return m_AgentId; } }

        public void SetAutoAttackMode(bool value) { m_AutoAttackMode = value; }
        public bool AutoAttackMode { get { return m_AutoAttackMode; } }

        public void SetIsOperation(bool value) { m_IsOperation = value; }
        public bool IsOperation { get { return m_IsOperation; } }

        public void SetTurn(Turn value) { m_Turn = value; }
        public Turn Turn { get { return m_Turn; } }

        /// <summary>
        /// Clamp example: SetLp(9) stores 7 and SetLp(-2) stores 0.
        /// </summary>
        public void SetLp(int value) { m_Lp = UnityEngine.Mathf.Clamp(value, 0, 7); }
        public int Lp { get { return m_Lp; } }
        public int LpStart { get { return m_LpStart; } }

        /// <summary>
        /// Damage waiting to be applied to m_Lp. Damage adds to it, and LifeReflect consumes it and
        /// resets it to 0.
        /// </summary>
        private int LpChangeValue { get; set; }

        public int DamageAll { get { return m_DamageAll; } }

        public void SetLpMax(int value) { m_LpMax = value; }
        public int LpMax { get { return m_LpMax; } }

        public void SetCp(int value)
        {
            // The mission is told about a CP change only when the value actually differs and this
            // object is the local player.
            if (m_Cp != value && m_Index == BattleServer.Instance.BattleInfo.MyPlayer.Index)
            {
                BattleServer.Instance.Mission.CPOver(value);
            }
            m_Cp = value;
        }
        public int Cp { get { return m_Cp; } }

        public void SetCpMax(int value) { m_CpMax = value; }
        public int CpMax { get { return m_CpMax; } }


        public void SetJokerInfo(ServerJokerInfo value) { m_JokerInfo = value; }
        public ServerJokerInfo JokerInfo { get { return m_JokerInfo; } }

        public void SetLibraryInfo(ServerLibraryInfo value) { m_LibraryInfo = value; }
        public ServerLibraryInfo LibraryInfo { get { return m_LibraryInfo; } }

        public void SetCemeteryInfo(ServerCemeteryInfo value) { m_CemeteryInfo = value; }
        public ServerCemeteryInfo CemeteryInfo { get { return m_CemeteryInfo; } }

        public void SetHandInfo(ServerHandInfo value) { m_HandInfo = value; }
        public ServerHandInfo HandInfo { get { return m_HandInfo; } }

        public void SetTriggerZoneInfo(ServerTriggerZoneInfo value) { m_TriggerZoneInfo = value; }
        public ServerTriggerZoneInfo TriggerZoneInfo { get { return m_TriggerZoneInfo; } }

        public void SetFieldInfo(ServerFieldInfo value) { m_FieldInfo = value; }
        public ServerFieldInfo FieldInfo { get { return m_FieldInfo; } }

        public void SetBaseDeck(ServerDeck value) { m_BaseDeck = value; }
        public ServerDeck BaseDeck { get { return m_BaseDeck; } }

        public ServerCardGroupBase TrashBoxInfo { get { return m_TrashBoxInfo; } }

        /// <summary>
        /// デッキカードをドローする
        /// </summary>
        public List<ServerCardInfo> DrawCard(int drawNum)
        {
            // Draws one card per pass from the top of the library, and stops early once the hand
            // has no drawable space left.
            var drawdCardList = new List<ServerCardInfo>();
            for (int i = 0; i < drawNum; i++)
            {
                if (LibraryInfo.CountAll == 0)
                {
                    // ドローする枚数がない場合リセットしたデッキ、墓地とシャッフルを行う。
                    m_LibraryInfo.Reset();
                    // The shuffle source is chosen by comparing this player's turn with the local
                    // player's turn, so own and opponent reshuffles consume separate random
                    // sequences.
                    if (m_Turn == BattleServer.Instance.BattleInfo.MyPlayer.Turn)
                    {
                        this.LibraryInfo.Shuffle(SingletonMonoBehaviour<BattleRandom>.Instance.SelfShuffleNext());
                    }
                    else
                    {
                        this.LibraryInfo.Shuffle(SingletonMonoBehaviour<BattleRandom>.Instance.OpponentShuffleNext());
                    }

                    // The cemetery is cleared only after Reset and the shuffle have run.
                    m_CemeteryInfo.Clear();
                }

                // Drawable space is rechecked on each pass, so asking for 5 cards with room for 2
                // returns at most 2.
                if (this.HandInfo.DrawableCount > 0)
                {
                    var dr = AddCard(m_LibraryInfo.PopFromTop());
                    // A null result from AddCard is left out of the returned list, so its length
                    // can be below drawNum even without breaking.
                    if (dr != null)
                    {
                        drawdCardList.Add(dr);
                    }
                }
                else
                {
                    break;
                }
            }

            return drawdCardList;
        }

        public List<ServerCardInfo> DrawCardByIdList(List<ServerCardInfo> idList, int drawNum)
        {
            // Walks the first drawNum entries of idList in order, so idList must hold at least
            // that many entries after the cap. An entry is added to the hand only when the library
            // reports a card with its CardId, so the result can be shorter than drawNum.
            var drawdCardList = new List<ServerCardInfo>();

            // ドロー可能な枚数よりもドロー枚数が大きい場合、ドロー可能な枚数に揃える
            drawNum = Math.Min(drawNum, m_HandInfo.DrawableCount);
            // A zero or negative request, or no drawable space, returns an empty list before
            // idList is read.
            if (drawNum <= 0)
            {
                return drawdCardList;
            }

            for (int i = 0; i < drawNum; i++)
            {
                CardID id = idList[i].BaseCardInfo.CardId;

                if (m_LibraryInfo.CheckCardById(id))
                {
                    ServerCardInfo drawCard = AddCard(idList[i]);
                    drawdCardList.Add(drawCard);
                }
            }

            return drawdCardList;
        }

        public List<ServerCardInfo> DrawCardList(List<ServerCardInfo> cardList, int drawNum)
        {
            // Takes the given cards in list order, deleting each from the library before adding it
            // to the hand. With drawNum 4 and DrawableCount 2, only cardList[0] and cardList[1]
            // move.
            var drawdCardList = new List<ServerCardInfo>();

            // ドロー可能な枚数よりもドロー枚数が大きい場合、ドロー可能な枚数に揃える
            drawNum = Math.Min(drawNum, m_HandInfo.DrawableCount);
            if (drawNum <= 0)
            {
                return drawdCardList;
            }

            for (int i = 0; i < drawNum; i++)
            {
                m_LibraryInfo.DeleteCard(cardList[i]);
                ServerCardInfo drawCard = AddCard(cardList[i]);
                // listに評価されているドロー数と数合わせ
                drawdCardList.Add(drawCard);
            }

            // Only the cards actually drawn, up to the capped count, are returned.
            return drawdCardList;
        }

        /// <summary>
        /// 指定したカテゴリのカードを指定した枚数分ドローする
        /// 枚数分ドローできなかった場合は、列挙された枚数のみドローしてリストを返す
        /// </summary>
        public List<ServerCardInfo> DrawCardByCategory(Alralin.Modules.StaticData.Types.CardCategory category, int drawNum)
        {
            // Example: drawNum 3, DrawableCount 2 and one matching library card. The first cap
            // gives 2, the category cap gives 1, and one random match is drawn.
            List<ServerCardInfo> drawdCardList = new List<ServerCardInfo>();

            // ドロー可能な枚数よりもドロー枚数が大きい場合、ドロー可能な枚数に揃える
            drawNum = Math.Min(drawNum, m_HandInfo.DrawableCount);
            if (drawNum <= 0)
            {
                return drawdCardList;
            }

            // Counting matches first means the loop never asks GetCardRandomByCategory for more
            // cards than the library holds in that category.
            int listNum = m_LibraryInfo.DrawByCategoryNum(category);
            // listが0の場合はドローできないので続行不可能
            if (listNum <= 0)
                return drawdCardList;

            // 枚数分ドロー出来ない場合はドロー数をカテゴリー枚数分にする
            if (listNum < drawNum)
            {
                drawNum = listNum;
            }

            // ライブラリのカードからカテゴリ―検索で該当するカードを探して手札に
            for (int i = 0; i < drawNum; ++i)
            {
                // Each pick is random within the category. Whatever AddCard returns is appended as
                // is, without the null filter that DrawCard applies.
                ServerCardInfo drawCard = AddCard(m_LibraryInfo.GetCardRandomByCategory(category));
                drawdCardList.Add(drawCard);
            }
            return drawdCardList;
        }

        /// <summary>
        /// 指定したカテゴリのカードを指定した枚数分ドローする
        /// 枚数分ドローできなかった場合は、列挙された枚数のみドローしてリストを返す
        /// </summary>
        public List<ServerCardInfo> DrawCardByCategory(Alralin.Modules.StaticData.Types.CardCategory[] category, int drawNum)
        {
            List<ServerCardInfo> drawdCardList = new List<ServerCardInfo>();

            // ドロー可能な枚数よりもドロー枚数が大きい場合、ドロー可能な枚数に揃える
            drawNum = Math.Min(drawNum, m_HandInfo.DrawableCount);
            if (drawNum <= 0)
            {
                return drawdCardList;
            }

            // The candidate count is the sum of the per-category counts. Picks then come from
            // GetCardRandomByCategory with the whole array.
            int listNum = 0;
            foreach (var cat in category)
            {
                listNum += m_LibraryInfo.DrawByCategoryNum(cat);
            }

            // listが0の場合はドローできないので続行不可能
            if (listNum <= 0)
                return drawdCardList;

            // 枚数分ドロー出来ない場合はドロー数をカテゴリー枚数分にする
            if (listNum < drawNum)
            {
                drawNum = listNum;
            }

            // ライブラリのカードからカテゴリ―検索で該当するカードを探して手札に
            for (int i = 0; i < drawNum; ++i)
            {
                ServerCardInfo drawCard = AddCard(m_LibraryInfo.GetCardRandomByCategory(category));
                drawdCardList.Add(drawCard);
            }
            return drawdCardList;
        }

        /// <summary>
        /// ライブラリィ内の、指定した属性のカードから、
        /// ランダムに指定した枚数分ドローする
        /// 枚数分ドローできなかった場合は、列挙された枚数のみドローしてリストを返す
        /// </summary>
        public List<ServerCardInfo> DrawCardByElement(Alralin.Modules.StaticData.Types.CardColor element, int drawNum)
        {
            // Uses the same two-step cap as the category draw, first DrawableCount and then
            // DrawByElementNum, before drawing random cards of that color.
            var drawdCardList = new List<ServerCardInfo>();

            // ドロー可能な枚数よりもドロー枚数が大きい場合、ドロー可能な枚数に揃える
            drawNum = Math.Min(drawNum, m_HandInfo.DrawableCount);
            if (drawNum <= 0)
            {
                return drawdCardList;
            }

            // ドローできる候補があるか
            int listNum = m_LibraryInfo.DrawByElementNum(element);
            // listが0の場合はドローできないので続行不可能
            if (listNum <= 0)
                return drawdCardList;


            // 枚数分ドロー出来ない場合はドロー数を属性枚数分にする
            if (listNum < drawNum)
            {
                drawNum = listNum;
            }

            // ドロー開始
            for (int i = 0; i < drawNum; ++i)
            {
                ServerCardInfo drawCard = AddCard(m_LibraryInfo.GetCardRandomByElement(element));
                drawdCardList.Add(drawCard);
            }
            return drawdCardList;
        }

        /// <summary>
        /// ライブラリィ内の、指定した種族のカードから、
        /// ランダムに指定した枚数分ドローする
        /// 枚数分ドローできなかった場合は、列挙された枚数のみドローしてリストを返す
        /// </summary>
        public List<ServerCardInfo> DrawCardByRace(Alralin.Modules.StaticData.Types.CardRace race, int drawNum)
        {
            // Uses the same cap sequence, with DrawByRaceNum giving the candidate count for the
            // race.
            var drawdCardList = new List<ServerCardInfo>();

            // ドロー可能な枚数よりもドロー枚数が大きい場合、ドロー可能な枚数に揃える
            drawNum = Math.Min(drawNum, m_HandInfo.DrawableCount);
            if (drawNum <= 0)
            {
                return drawdCardList;
            }

            // ドローできる候補があるか
            int listNum = m_LibraryInfo.DrawByRaceNum(race);
            // listが0の場合はドローできないので続行不可能
            if (listNum <= 0)
                return drawdCardList;


            // 枚数分ドロー出来ない場合はドロー数を種族枚数分にする
            if (listNum < drawNum)
            {
                drawNum = listNum;
            }

            // ドロー開始
            for (int i = 0; i < drawNum; ++i)
            {
                ServerCardInfo drawCard = AddCard(m_LibraryInfo.GetCardRandomByRace(race));
                drawdCardList.Add(drawCard);
            }
            return drawdCardList;
        }

        /// <summary>
        /// ライブラリィ内の、指定したカテゴリ、指定した属性カードから、
        /// ランダムに指定した枚数分ドローする
        /// 枚数分ドローできなかった場合は、列挙された枚数のみドローしてリストを返す
        /// </summary>
        public List<ServerCardInfo> DrawCardByCategory_Element(
                Alralin.Modules.StaticData.Types.CardCategory category,
                Alralin.Modules.StaticData.Types.CardColor element,
                int drawNum)
        {
            // The candidate count comes from the same combined filter, category plus element, that
            // the random pick uses, so the cap matches what can actually be picked.
            var drawdCardList = new List<ServerCardInfo>();

            // ドロー可能な枚数よりもドロー枚数が大きい場合、ドロー可能な枚数に揃える
            drawNum = Math.Min(drawNum, m_HandInfo.DrawableCount);
            if (drawNum <= 0)
            {
                return drawdCardList;
            }

            // ドローできる候補があるか
            int listNum = m_LibraryInfo.DrawByCategory_ElementNum(category, element);
            // listが0の場合はドローできないので続行不可能
            if (listNum <= 0)
                return drawdCardList;


            // 枚数分ドロー出来ない場合はドロー数を属性枚数分にする
            if (listNum < drawNum)
            {
                drawNum = listNum;
            }

            // ドロー開始
            for (int i = 0; i < drawNum; ++i)
            {
                ServerCardInfo drawCard = AddCard(m_LibraryInfo.GetCardRandomByCategory_Element(category, element));
                drawdCardList.Add(drawCard);
            }
            return drawdCardList;
        }

        /// <summary>
        /// ライブラリィ内の、指定したカテゴリ、指定した種族カードから、
        /// ランダムに指定した枚数分ドローする
        /// 枚数分ドローできなかった場合は、列挙された枚数のみドローしてリストを返す
        /// </summary>
        public List<ServerCardInfo> DrawCardByCategory_Race(
                Alralin.Modules.StaticData.Types.CardCategory category,
                Alralin.Modules.StaticData.Types.CardRace race,
                int drawNum)
        {
            // Caps with DrawByCategory_RaceNum and picks with GetCardRandomByCategory_Race, so
            // both use the same category plus race filter.
            var drawdCardList = new List<ServerCardInfo>();

            // ドロー可能な枚数よりもドロー枚数が大きい場合、ドロー可能な枚数に揃える
            drawNum = Math.Min(drawNum, m_HandInfo.DrawableCount);
            if (drawNum <= 0)
            {
                return drawdCardList;
            }

            // ドローできる候補があるか
            int listNum = m_LibraryInfo.DrawByCategory_RaceNum(category, race);
            // listが0の場合はドローできないので続行不可能
            if (listNum <= 0)
                return drawdCardList;


            // 枚数分ドロー出来ない場合はドロー数を属性枚数分にする
            if (listNum < drawNum)
            {
                drawNum = listNum;
            }

            // ドロー開始
            for (int i = 0; i < drawNum; ++i)
            {
                ServerCardInfo drawCard = AddCard(m_LibraryInfo.GetCardRandomByCategory_Race(category, race));
                drawdCardList.Add(drawCard);
            }
            return drawdCardList;
        }

        /// <summary>
        /// ライブラリィ内の、指定した属性、指定した種族カードから、
        /// ランダムに指定した枚数分ドローする
        /// 枚数分ドローできなかった場合は、列挙された枚数のみドローしてリストを返す
        /// </summary>
        public List<ServerCardInfo> DrawCardByElement_Race(
                Alralin.Modules.StaticData.Types.CardColor element,
                Alralin.Modules.StaticData.Types.CardRace race,
                int drawNum)
        {
            // Caps with DrawByElement_RaceNum and picks with GetCardRandomByElement_Race, so both
            // use the same element plus race filter.
            var drawdCardList = new List<ServerCardInfo>();

            // ドロー可能な枚数よりもドロー枚数が大きい場合、ドロー可能な枚数に揃える
            drawNum = Math.Min(drawNum, m_HandInfo.DrawableCount);
            if (drawNum <= 0)
            {
                return drawdCardList;
            }

            // ドローできる候補があるか
            int listNum = m_LibraryInfo.DrawByElement_RaceNum(element, race);
            // listが0の場合はドローできないので続行不可能
            if (listNum <= 0)
                return drawdCardList;


            // 枚数分ドロー出来ない場合はドロー数を属性枚数分にする
            if (listNum < drawNum)
            {
                drawNum = listNum;
            }

            // ドロー開始
            for (int i = 0; i < drawNum; ++i)
            {
                ServerCardInfo drawCard = AddCard(m_LibraryInfo.GetCardRandomByElement_Race(element, race));
                drawdCardList.Add(drawCard);
            }
            return drawdCardList;
        }

        /// <summary>
        /// ライブラリィ内の、指定したカテゴリ、指定した属性、指定した種族カードから、
        /// ランダムに指定した枚数分ドローする
        /// 枚数分ドローできなかった場合は、列挙された枚数のみドローしてリストを返す
        /// </summary>
        public List<ServerCardInfo> DrawCardByCategory_Element_Race(
                Alralin.Modules.StaticData.Types.CardCategory category,
                Alralin.Modules.StaticData.Types.CardColor element,
                Alralin.Modules.StaticData.Types.CardRace race,
                int drawNum)
        {
            // All three filters must match at once, both for the count that caps drawNum and for
            // each random pick.
            var drawdCardList = new List<ServerCardInfo>();

            // ドロー可能な枚数よりもドロー枚数が大きい場合、ドロー可能な枚数に揃える
            drawNum = Math.Min(drawNum, m_HandInfo.DrawableCount);
            if (drawNum <= 0)
            {
                return drawdCardList;
            }

            // ドローできる候補があるか
            int listNum = m_LibraryInfo.DrawByCategory_Element_RaceNum(category, element, race);
            // listが0の場合はドローできないので続行不可能
            if (listNum <= 0)
                return drawdCardList;

            // 枚数分ドロー出来ない場合はドロー数を属性枚数分にする
            if (listNum < drawNum)
            {
                drawNum = listNum;
            }

            // ドロー開始
            for (int i = 0; i < drawNum; ++i)
            {
                ServerCardInfo drawCard = AddCard(m_LibraryInfo.GetCardRandomByCategory_Element_Race(category, element, race));
                drawdCardList.Add(drawCard);
            }
            return drawdCardList;
        }

        /// <summary>
        /// ライブラリィ内の、指定したカテゴリ、指定したコストカードから、
        /// ランダムに指定した枚数分ドローする
        /// 枚数分ドローできなかった場合は、列挙された枚数のみドローしてリストを返す
        /// </summary>
        public List<ServerCardInfo> DrawCardByCost(Alralin.Modules.StaticData.Types.CardCategory category, int cost, int drawNum)
        {
            // Matches on category and exact cost. DrawByCategory_CostNum caps the count, and
            // GetCardRandomByCost picks each card.
            List<ServerCardInfo> drawdCardList = new List<ServerCardInfo>();

            // ドロー可能な枚数よりもドロー枚数が大きい場合、ドロー可能な枚数に揃える
            drawNum = Math.Min(drawNum, m_HandInfo.DrawableCount);
            if (drawNum <= 0)
            {
                return drawdCardList;
            }

            int listNum = m_LibraryInfo.DrawByCategory_CostNum(category, cost);
            // listが0の場合はドローできないので続行不可能
            if (listNum <= 0)
            {
                return drawdCardList;
            }

            // 枚数分ドロー出来ない場合はドロー数をカテゴリー枚数分にする
            if (listNum < drawNum)
            {
                drawNum = listNum;
            }

            // ライブラリのカードからカテゴリ―検索で該当するカードを探して手札に
            for (int i = 0; i < drawNum; ++i)
            {
                ServerCardInfo drawCard = AddCard(m_LibraryInfo.GetCardRandomByCost(category, cost));
                drawdCardList.Add(drawCard);
            }
            return drawdCardList;
        }

        /// <summary>
        /// ジョーカー判定と行動 
        /// </summary>
        public void JokerDrawCheckAndDraw()
        {
            // 発動条件を満たしていたら、ジョーカーをドローする
            if (m_JokerInfo.DrawCheck())
            {
                // Even when the trigger condition holds, nothing happens without drawable space.
                // m_JokerInfo.Draw runs before JokerDraw creates the card.
                if (m_HandInfo.DrawableCount > 0)
                {
                    m_JokerInfo.Draw();        // ジョーカー発動
                    JokerDraw();
                }
            }
        }

        /// <summary>
        /// ジョーカードロー
        /// </summary>
        public void JokerDraw()
        {
            // Builds the joker from the joker info's JokerID and CustomID and adds it with
            // AddJoker instead of AddCard, so the mission draw counter is not fed. If the hand
            // rejects the joker, nothing is logged, updated or queued.
            var jokerCard = m_HandInfo.CreateJokerCard(m_Turn, m_JokerInfo.JokerID, m_JokerInfo.CustomID);
            if (m_HandInfo.AddJoker(jokerCard))
            {
                SingletonMonoBehaviour<Battle.Dbg.BattleDebug>.Instance.AddLog("ジョーカードロー");
                // States are refreshed before the hand-draw action carrying the joker is queued.
                HandsAndUnitsStateUpdate();
                var drawActionCardList = new List<ServerCardInfo>();
                drawActionCardList.Add(jokerCard);
                BattleServer.Instance.ActionManagerServer.AddAction(
                    new ActionInfoHandDraw(m_Index, drawActionCardList, this), false);
                // The post-increment passes the count from before this draw: with DrawJoker at 0,
                // OnDrawJoker receives 0 and the counter becomes 1.
                BattleServer.Instance.BattleManager.OnDrawJoker(BattleServer.Instance.BattleInfo.Counter.DrawJoker++);
            }
        }

        /// <summary>
        /// ライブラリからカードを抜いて、手札に加える。
        /// </summary>
        public ServerCardInfo AddCard(ServerCardInfo card, bool isLibraryDraw = true)
        {
            // A call counts toward the mission's per-turn draw total only when it is a library
            // draw by the local player outside the Mulligan phase, and then it adds exactly one.
            // Passing isLibraryDraw false skips the count.
            if (isLibraryDraw)
                if (m_Index == BattleServer.Instance.BattleInfo.MyPlayer.Index)
                {
                    if (BattleServer.Instance.BattleInfo.ProgressInfo.GameState != EGamePhase.Mulligan)
                        BattleServer.Instance.Mission.OneTurnDrawCard(1);
                }

            // The card is added under this player's turn side, and the hand's result is returned.
            return m_HandInfo.AddCard(m_Turn, card);
        }

        public ServerCardInfo GetHandCard(int index)
        {
            return m_HandInfo.GetCard(index);
        }

        public ServerCardInfo GetHandCard(CardHandle cardHandle)
        {
            return m_HandInfo.GetCardInfo(cardHandle);
        }

        /// <summary>
        /// 引数のカードハンドルからすべての保有領域を調べてカード情報を返す
        /// nullを返すことがあるので注意
        /// </summary>
        public ServerCardInfo SearchCardByHandle(CardHandle cardHandle)
        {
            // Zones are checked in a fixed order: field units, hand, trigger zone, cemetery, then
            // trash box. The first hit wins. The library is never searched, so a card still in the
            // library yields null.
            ServerCardInfo retServerCardInfo = null;
            //フィールド確認
            ServerUnitInfo unitInfo = FieldInfo.GetUnit(cardHandle);
            if (unitInfo != null)
            {
                return unitInfo.CardInfo;
            }

            //手札確認
            retServerCardInfo = GetHandCard(cardHandle);
            if (retServerCardInfo != null)
            {
                return retServerCardInfo;
            }

            //トリガー確認
            retServerCardInfo = m_TriggerZoneInfo.GetCardInfo(cardHandle);
            if (retServerCardInfo != null)
            {
                return retServerCardInfo;
            }

            //墓地確認
            retServerCardInfo = m_CemeteryInfo.GetCard(cardHandle);
            if (retServerCardInfo != null)
            {
                return retServerCardInfo;
            }

            //トラッシュボックス確認
            retServerCardInfo = m_TrashBoxInfo.GetCardInfo(cardHandle);
            if (retServerCardInfo != null)
            {
                return retServerCardInfo;
            }

            return retServerCardInfo;
        }

        /// <summary>
        /// 手札ブレイク
        /// </summary>
        /// <param name="cardIndex">対象カードインデックス</param>
        /// <param name="isExclusion">除外判定</param>
        /// <returns>ブレイクしたカード</returns>
        public ServerCardInfo HandBreak(int cardIndex, bool isExclusion = false)
        {
            // If ExtractCard yields null, CemeteryAddCard returns early, so HandBreak returns null
            // without touching the cemetery.
            var card = m_HandInfo.ExtractCard(cardIndex);
            CemeteryAddCard(card, isExclusion);
            return card;
        }

        /// <summary>
        /// 手札を墓地に送る
        /// </summary>
        public void HandZoneBreakAll()
        {
            // Indexes are collected first because HandBreak removes cards from CardList, which
            // would otherwise change the list being walked.
            List<int> handZoneIndexList = m_HandInfo.CardList.Select(n => n.Index).ToList();
            for (int i = 0; i < handZoneIndexList.Count; i++)
            {
                HandBreak(handZoneIndexList[i]);
            }
        }

        /// <summary>
        /// ユニットドライブ
        /// </summary>
        public ServerUnitInfo UnitDrive(int index)
        {
            // The card leaves the hand before it is placed. A missing index logs and returns null
            // with no field change.
            var card = m_HandInfo.ExtractCard(index);
            if (card != null)
            {
                return UnitDrive(card);
            }

            UnityEngine.Debug.Log("該当するカードが手札にない:" + index);
            return null;
        }

        /// <summary>
        /// ユニットドライブ
        /// </summary>
        public ServerUnitInfo UnitDrive(ServerCardInfo card)
        {
            // Placement is delegated to the field together with this player's turn side.
            return m_FieldInfo.UnitDrive(m_Turn, card);
        }

        /// <summary>
        /// ユニットブレイク
        /// </summary>
        /// <param name="unitIndex">対象ユニットインデックス</param>
        /// <param name="isExclusion">除外判定</param>
        /// <returns>ブレイクしたユニット</returns>
        public ServerUnitInfo UnitBreak(int unitIndex, bool isExclusion = false)
        {
            // The unit is removed from the field in every case; BlockCemetary only decides whether
            // its card reaches the cemetery.
            var unit = m_FieldInfo.ExtractUnit(unitIndex);
            // 墓地封じ持ちならブレイク時墓地に送らない
            if (unit.BlockCemetary == false)
                CemeteryAddCard(unit.CardInfo, isExclusion);
            return unit;
        }

        /// <summary>
        /// ユニットを墓地に送る
        /// </summary>
        public void UnitBreakAll()
        {
            // Indexes are snapshotted first because UnitBreak removes units from UnitList during
            // the loop.
            List<int> unitIndexList = m_FieldInfo.UnitList.Select(n => n.Index).ToList();
            for (int i = 0; i < unitIndexList.Count; i++)
            {
                UnitBreak(unitIndexList[i]);
            }
        }

        /// <summary>
        /// トリガー発動、ブレイク
        /// </summary>
        /// <param name="cardIndex">対象カードインデックス</param>
        /// <param name="isExclusion">除外判定</param>
        /// <returns>ブレイクしたトリガー</returns>
        public ServerCardInfo TriggerZoneBreak(int cardIndex, bool isExclusion = false)
        {
            // Follows the same route as HandBreak but takes the card from the trigger zone, whose
            // ExtractCard returns null for an unknown index.
            var card = m_TriggerZoneInfo.ExtractCard(cardIndex);
            CemeteryAddCard(card, isExclusion);
            return card;
        }

        /// <summary>
        /// トリガーゾーンのカードを墓地に送る
        /// </summary>
        public void TriggerZoneBreakAll()
        {
            // Indexes are snapshotted because TriggerZoneBreak removes cards from the trigger
            // zone's list.
            List<int> trigerZoneIndexList = m_TriggerZoneInfo.CardList.Select(n => n.Index).ToList();
            for (int i = 0; i < trigerZoneIndexList.Count; i++)
            {
                TriggerZoneBreak(trigerZoneIndexList[i]);
            }
        }

        /// <summary>
        /// The level is reset to 1 before routing. Jokers go to the trash box, and all other
        /// non-token cards go to the cemetery with the exclusion flag. A non-joker token matches
        /// neither branch and is stored in no zone.
        /// </summary>
        public void CemeteryAddCard(ServerCardInfo card, bool isExclusion = false)
        {
            // カードがnullの時は終了
            if (card == null)
                return;

            // 墓地に送られるたびにレベルを1に戻す
            card.SetLv(1);

            // トークンかジョーカーか
            if (card.IsToken == false && card.BaseCardInfo.Category != Alralin.Modules.StaticData.Types.CardCategory.Joker)
            {
                m_CemeteryInfo.AddList(card, isExclusion);
            }
            else if (card.BaseCardInfo.Category == Alralin.Modules.StaticData.Types.CardCategory.Joker)
            {
                // ジョーカーのときは墓地は所属領域ではない
                m_TrashBoxInfo.AddCard(card);
            }
        }

        public ServerCardInfo CemeteryExtractCard(CardHandle cardHandle)
        {
            return m_CemeteryInfo.ExtractCard(cardHandle);
        }

        public void ReturnDeckCard(ServerCardInfo card)
        {
            LibraryInfo.ReturnCard(card);
        }

        /// <summary>
        /// Passes straight to the library and returns the list produced by its DeleteCard.
        /// </summary>
        public List<ServerCardInfo> DeleteDeckCard(ServerCardInfo card, bool isExclusion = false)
        {
            return LibraryInfo.DeleteCard(card, isExclusion);
        }

        /// <summary>
        /// プレイヤーが持つ、Lib/墓地/Handから該当したカードを取り除く
        /// 実際のゲームではありえない、主にステージに残るエフェクトを消すために使用する事を推奨。
        /// </summary>
        public bool RemoveCard(CardHandle cardHandle)
        {
            // Looks in the library, then the cemetery, then the hand, and removes the card from
            // the first zone holding the handle. The field, trigger zone and trash box are not
            // checked, so a card there yields false.
            ServerCardInfo cardInfo = LibraryInfo.GetCardInfo(cardHandle);
            if (cardInfo != null)
            {
                this.LibraryInfo.DeleteCard(cardInfo);
                return true;
            }

            cardInfo = CemeteryInfo.GetCardInfo(cardHandle);
            if (cardInfo != null)
            {
                this.CemeteryInfo.ExtractCard(cardHandle);
                return true;
            }

            cardInfo = HandInfo.GetCardInfo(cardHandle);
            if (cardInfo != null)
            {
                HandInfo.RemoveCard(cardInfo);
                return true;
            }

            return false;
        }

        public void TurnStart()
        {
            // Snapshots life for the new turn and clears the per-turn damage total. Any pending
            // LpChangeValue is left untouched.
            m_LpStart = m_Lp;
            m_DamageAll = 0;
        }

        public void HandsAndUnitsStateUpdate()
        {
            // The hand and trigger zone receive this player for their checks, while the field
            // updates without it.
            m_HandInfo.StateUpdate(this);
            m_TriggerZoneInfo.StateUpdate(this);
            m_FieldInfo.StateUpdate();
        }

        /// <summary>
        /// ターン開始時にCP最大値を増やし、CPを最大値まで回復させる
        /// </summary>
        /// <param name="isMaxGain">CP最大値を増やすか</param>
        public void TurnStartCpSet(bool isMaxGain)
        {
            // Example: CpMax 5 with isMaxGain becomes 6, and Cp refills to 6. At CpMax 7 the
            // maximum stays at 7. The action records both the old and new Cp and CpMax.
            int before = Cp;
            int beforeMax = CpMax;
            if (isMaxGain)
            {
                if (CpMax < 7)
                {
                    SetCpMax(CpMax + 1);
                }
            }
            SetCp(CpMax);

            CreateCPAction(before, Cp, beforeMax, CpMax);
        }

        /// <summary>
        /// CP消費
        /// </summary>
        /// <param name="value">消費量</param>
        public void UseCP(int value)
        {
            int before = Cp;
            // Cp is first set to the raw difference, so with Cp 2 and value 5, SetCp sees -3
            // before the reset to 0. CpMax is reported unchanged.
            SetCp(m_Cp - value);
            if (Cp < 0)
            {
                UnityEngine.Debug.Log("残量を越えるCPを消費した！ 消費量:" + value);
                SetCp(0);
            }

            CreateCPAction(before, Cp, CpMax, CpMax);
        }

        /// <summary>
        /// CP回復
        /// </summary>
        /// <param name="value">回復量</param>
        public void HealCP(int value)
        {
            // The single-argument form treats the heal as temporary CP, which may exceed CpMax.
            HealCP(value, true);
        }

        /// <summary>
        /// CP回復
        /// </summary>
        /// <param name="value">回復量</param>
        public void HealCP(int value, bool isTempCp)
        {
            int before = Cp;
            int after = Cp + value;
            // The upper bound is 12 for temporary CP and CpMax otherwise. With Cp 5, CpMax 6 and
            // value 3, the result is 8 when temporary and 6 when not. A negative value is floored
            // at 0.
            after = UnityEngine.Mathf.Clamp(after, 0, isTempCp ? 12 : CpMax);
            SetCp(after);

            CreateCPAction(before, after, CpMax, CpMax);
        }

        private void CreateCPAction(int before, int after, int beforeMax, int afterMax)
        {
            // States are refreshed against the new CP before the hand and trigger zone are passed
            // into the queued action.
            HandsAndUnitsStateUpdate();
            BattleServer.Instance.ActionManagerServer.AddAction(
                new ActionInfoCpChange(m_Index, before, after, beforeMax, afterMax,
                m_HandInfo, m_TriggerZoneInfo), false);
        }

        public void Damage(int damage)
        {
            // Result and mission damage counters count only damage taken by the opponent player.
            if (m_Index == BattleServer.Instance.BattleInfo.OpponentPlayer.Index)
            {
                BattleServer.Instance.BattleInfo.Counter.ResultDamage += damage;
                BattleServer.Instance.Mission.OneTurnPlayerDamage(damage);
            }
            // Life is not changed here; the damage waits in LpChangeValue until LifeReflect runs.
            m_DamageAll += damage;
            LpChangeValue += damage;
        }

        /// <summary>
        /// ライフリフレクト
        /// </summary>
        public bool LifeReflect()
        {
            bool retFlag = false;

            // Example: Lp 5 with 3 and then 4 damage pending gives 5 - 7 = -2, clamped to 0. The
            // joker gauge gains the full 7 pending, not the 5 life actually lost.
            int lifeAfter = UnityEngine.Mathf.Clamp(m_Lp - LpChangeValue, 0, 7);
            if (LpChangeValue > 0)
            {
                m_JokerInfo.IncreaseJokerGaugeDamage(LpChangeValue);
            }
            LpChangeValue = 0;

            // Returns true only when the clamped life differs from before. Pending damage against
            // life already at 0 therefore returns false, though it still feeds the joker gauge.
            retFlag = m_Lp != lifeAfter;
            m_Lp = lifeAfter;

            return retFlag;
        }
    }
}
