/*
 * Builds the target candidates for one effect of an ability on the server. It reads the ability's
 * Target (or Target2 when isSecond) and its integer parameters to decide which field units or zone
 * cards qualify, which player or players are affected, how many must be selected, the selection
 * maximum and how many are picked at random. Each switch case gathers candidates into local lists
 * through the class's filter helpers, usually passing one list as both source and destination so
 * successive calls work on the same list. After the switch, a unit-target UI check can narrow
 * units further, selectMax falls back to selectNum, and when isAct is set the results go into the
 * manager's fields. The bool result reports whether usable targets were found, whether or not
 * anything is stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alralin.Modules.StaticData.Types;


namespace Battle.Server.Ability
{
    /// <summary>
    /// サーバー：アビリティ管理
    /// </summary>
    public partial class BattleServerAbilityManager
    {
		#region 定数フィールド


		#endregion

		#region プロパティ

		#endregion
		#region メソッド

        /// <summary>
        /// アビリティのターゲットリストを作成(Server)
        /// </summary>
        /// <param name="selfPlayer">自分プレイヤー情報</param>
        /// <param name="oppoPlayer">相手プレイヤー情報</param>
        /// <param name="checkTargetHandle">対象ハンドル(自分自身)</param>
        /// <param name="ability">アビリティ情報</param>
        /// <param name="isSecond">アビリティ2があるかどうか</param>
        /// <param name="isAct">アビリティの効果を実行するフラグ</param>
        private bool TargetListUp(ServerPlayerInfo selfPlayer, ServerPlayerInfo oppoPlayer, CardHandle checkTargetHandle,
									AbilityInfo ability, bool isSecond, bool isAct, AbilityTriggerInfo triggerInfo, BtlInfo btlInfo)
		{
			// Both fields are read up front because most cases draw candidates from one or both
			// sides; selfPlayer and oppoPlayer are dereferenced here without a check, so neither
			// may be null.
			ServerFieldInfo selfFieldInfo = selfPlayer.FieldInfo;
			ServerFieldInfo oppoFieldInfo = oppoPlayer.FieldInfo;

	
			// tarPlayer defaults to selfPlayer, so any case that does not assign it targets the
			// caller's own side; tarPlayer2 stays null unless a case involves both players.
			ServerPlayerInfo tarPlayer = selfPlayer;	//対象プレイヤー１
			ServerPlayerInfo tarPlayer2 = null;			//対象プレイヤー２
			// selectNum, selectMax and randomSelectNum all start at zero and each case sets only
			// the ones it uses; a selectMax still at zero after the switch is replaced by
			// selectNum.
			int selectNum = 0;							//選択対象数
			int selectMax = 0;							//発動時に自分で任意で選択する対象数最大値
			int randomSelectNum = 0;					//発動時にランダムで対象になる数
			// Units and cards are kept apart: field cases fill tarUnitList, zone cases (hand,
			// trash, deck, exclusion, reserve) fill tarCardList, and both lists are stored side by
			// side when isAct is set.
			List<ServerUnitInfo> tarUnitList = new List<ServerUnitInfo>();
			List<ServerCardInfo> tarCardList = new List<ServerCardInfo>();
	


			//==============================
			//アビリティの対象を取得する
			//==============================

			Ability_Target	abilityTagFor1= ability.Target;
			// tarParams holds the per-target integers that the cases read as X, Y, Z and so on.
			// Each case indexes it directly, so the array must be long enough for the highest
			// index the chosen case reads; ChoiceXFieldMonsterA_YCostZ, for example, reads
			// tarParams[3] and needs four entries, or indexing throws.
			int[]			tarParams	= ability.TargetParams;
			// アビリティ2の内容
			if (isSecond)
			{
				// With isSecond, the second target definition and its parameters replace the
				// first, so the single switch below serves both effects of the ability.
				abilityTagFor1 = ability.Target2;
				tarParams = ability.TargetParams2;
			}

			// nextCondition becomes the return value; it starts true, and most cases clear it when
			// no candidate remains or when fewer remain than the count the case requires.
			bool	nextCondition = true;
			switch(abilityTagFor1)
			{
				// For the first effect, No targets the unit whose handle was passed in. For the
				// second effect it adds nothing and leaves selectNum at zero. In both cases
				// nextCondition stays true even when the unit is absent.
				case Ability_Target.No:
					if (!isSecond)
					{
						ServerUnitInfo unit = selfFieldInfo.GetUnit(checkTargetHandle);
						if (unit != null)
						{
							//対象追加（自分自身）
							tarUnitList.Add(unit);
						}
						selectNum = GetSelectNum(tarUnitList);     // 自分が対象
					}
					break;


				// Myself looks the handle up in the self field for either effect; an absent unit
				// leaves the list empty but does not clear nextCondition.
				case Ability_Target.Myself:
					//対象追加（自分自身）
					ServerUnitInfo tarUnit = selfFieldInfo.GetUnit(checkTargetHandle);
					if (tarUnit != null)
					{
						tarUnitList.Add(tarUnit);
					}
                    selectNum = GetSelectNum(tarUnitList);     // 自分が対象
					break;
				// The trigger unit is searched only on the field of the player whose index is
				// OrgPlayerId, fetched from the battle singleton rather than from selfPlayer or
				// oppoPlayer. With CardHandle.None or no match the list stays empty and the case
				// fails.
				case Ability_Target.TriggerMonster:
					if (triggerInfo.CardHandle != CardHandle.None)
					{
						ServerPlayerInfo tarPlayerForUnitFind = BattleServer.Instance.BattleInfo.PlayerInfo(OrgPlayerId);
						ServerUnitInfo triggerUnit = tarPlayerForUnitFind.FieldInfo.GetUnit(triggerInfo.CardHandle);
						if (triggerUnit != null)
						{
							tarUnitList.Add(triggerUnit);
						}
					}
					if (tarUnitList.Count == 0)
					{
						nextCondition = false;
					}
					// selectNum is fixed at 1 even when the lookup failed; the failure is carried
					// by nextCondition alone.
					selectNum = 1;
					break;

				// The player-only targets fill no list and leave selectNum at zero, so selectMax
				// also ends at zero. nextCondition stays true unless the unit-UI check after the
				// switch rejects the empty unit list.
				case Ability_Target.BothPlayer:
					//対象プレイヤー（自分と相手セット）
					tarPlayer = selfPlayer;
					tarPlayer2 = oppoPlayer;
					break;

				case Ability_Target.MyPlayer:
					//対象プレイヤー(自分)
					tarPlayer = selfPlayer;
					break;
				case Ability_Target.RivalPlayer:
					//対象プレイヤー(相手)
					tarPlayer = oppoPlayer;
					break;

				// Both fields are scanned into the one list, self first and opponent second, with
				// the Monster and isAlive arguments; tarPlayer stays selfPlayer while tarPlayer2
				// records the opponent.
				case Ability_Target.AllFieldMonster:
					tarPlayer2 = oppoPlayer;
                    GetUnitListByCategory(selfFieldInfo.UnitList, tarUnitList, CardCategory.Monster, Op.Equal ,isAlive: true);      // 生存者のみ
                    GetUnitListByCategory(oppoFieldInfo.UnitList, tarUnitList, CardCategory.Monster, Op.Equal, isAlive: true);      // 生存者のみ
                    selectNum = GetSelectNum(tarUnitList);
					if (tarUnitList.Count == 0)
					{
						nextCondition = false;
					}
					break;
				// MyField copies every entry of the self field's UnitList with no category or
				// alive filter, and fails only when that list is empty.
				case Ability_Target.MyField:
					//対象ユニット(自分のフィールド)
					foreach (ServerUnitInfo unit in selfFieldInfo.UnitList)
					{
						tarUnitList.Add(unit);
					}
                    selectNum = GetSelectNum(tarUnitList);
					if (tarUnitList.Count == 0)
					{
						nextCondition = false;
					}
					break;
				// Same as MyField on the opponent's field, with tarPlayer switched to the
				// opponent.
				case Ability_Target.RivalField:
					//対象ユニット(相手のフィールド)
					tarPlayer = oppoPlayer;

					foreach (ServerUnitInfo unit in oppoFieldInfo.UnitList)
					{
						tarUnitList.Add(unit);
					}
                    selectNum = GetSelectNum(tarUnitList);
					if (tarUnitList.Count == 0)
					{
						nextCondition = false;
					}
					break;
				// The handle comes from GetProponentUnitHandle for the self player's Turn and
				// btlInfo and is looked up only on the self field; GetSelectNum receives
				// tarParams[0].
				case Ability_Target.MyBattleMonster:
					//対象ユニット(自分のバトル時のモンス)
					CardHandle proponentHandle = CardHandle.None;
					proponentHandle = GetProponentUnitHandle(selfPlayer.Turn, btlInfo);
					if (proponentHandle != CardHandle.None)
					{

						ServerUnitInfo unit = selfFieldInfo.GetUnit(proponentHandle);
						if (unit != null)
						{
							tarUnitList.Add(unit);
						}
					}
					selectNum = GetSelectNum(tarUnitList, tarParams[0]);
					if (tarUnitList.Count == 0)
					{
						nextCondition = false;
					}
					break;
				// Mirror of MyBattleMonster: GetOpponentUnitHandle is asked with the same turn and
				// battle info, and the handle is looked up on the opponent's field.
				case Ability_Target.RivalBattleMonster:
                    //対象ユニット(相手バトル時のモンス)
					CardHandle opponentHandle = CardHandle.None;
					opponentHandle = GetOpponentUnitHandle(selfPlayer.Turn, btlInfo);
					tarPlayer = oppoPlayer;
					if (opponentHandle != CardHandle.None)
					{
						ServerUnitInfo unit = oppoFieldInfo.GetUnit(opponentHandle);
						if (unit != null)
						{
							tarUnitList.Add(unit);
						}
					}
					selectNum = GetSelectNum(tarUnitList, tarParams[0]);
					if (tarUnitList.Count == 0)
					{
						nextCondition = false;
					}
					break;
				// GetUnitListByLevel writes into tarUnitList first, and the category call then
				// takes tarUnitList as both input and output, so its Monster and isAlive
				// conditions run on the level result. With tarParams {3, 2}, the level call is
				// given 3 with Op.GrEq and GetSelectNum is given 2.
				case Ability_Target.RivalField_LevelXorMore:
					//対象ユニット(相手フィールド　Level X以上を対象に)
					tarPlayer = oppoPlayer;

					GetUnitListByLevel(oppoFieldInfo.UnitList, tarUnitList, tarParams[0], Op.GrEq);
                    GetUnitListByCategory(tarUnitList, tarUnitList, CardCategory.Monster, Op.Equal, isAlive: true);
                    selectNum = GetSelectNum(tarUnitList, tarParams[1]);
					if (tarUnitList.Count == 0)
					{
						nextCondition = false;
					}
					break;

				// Candidates are the self units other than the one at checkTargetHandle
				// (GetUnitListByIndex with Op.Not), followed by the opponent's units, and then the
				// whole list goes through the Monster and isAlive call. The exclusion runs before
				// the opponent's units are appended, so it is applied to self units only.
				case Ability_Target.OtherMonster:
                    //他ユニット(カードによるスキルを使ったもの以外にしかガード与えられない)
					GetUnitListByIndex(selfFieldInfo.UnitList, tarUnitList, checkTargetHandle,Op.Not);
					GetUnitInfoList(oppoFieldInfo.UnitList, tarUnitList);
					GetUnitListByCategory(tarUnitList, tarUnitList, CardCategory.Monster, Op.Equal ,isAlive: true);
					selectNum = GetSelectNum(tarUnitList);
					if (tarUnitList.Count == 0)
					{
						nextCondition = false;
					}
					break;
				// tarParams[0] is both the GetSelectNum argument and a minimum count, and
				// tarParams[1] becomes selectMax. With tarParams {2, 3} and one living monster, 1
				// < 2 clears nextCondition; with three monsters the case succeeds and selectMax is
				// 3.
				case Ability_Target.ChoiceMyMonsterX:
					//選択　自分のモンスターカード　X 枚まで
					

					GetUnitListByCategory(selfFieldInfo.UnitList, tarUnitList, CardCategory.Monster, Op.Equal ,isAlive: true);
					GetUnitInfoList(tarUnitList, tarUnitList);
					selectNum = GetSelectNum(tarUnitList, tarParams[0]);
					selectMax = tarParams[1];
					if (tarUnitList.Count == 0 || tarUnitList.Count < tarParams[0])
					{
						nextCondition = false;
					}
					break;
				// The element in tarParams[0] is cast to CardColor, so it must be a value of that
				// enum; selectNum is fixed at 1 however many units qualify.
				case Ability_Target.ChoiceMyField_ElementX:
                    //選択　エレメントBがX属性の時
                    GetUnitListByElem(selfFieldInfo.UnitList, tarUnitList, (CardColor)tarParams[0], Op.Equal);
					GetUnitListByCategory(tarUnitList, tarUnitList, CardCategory.Monster, Op.Equal, isAlive: true);
					GetUnitInfoList(tarUnitList, tarUnitList);
					selectNum = 1;
					if (tarUnitList.Count == 0)
					{
						nextCondition = false;
					}
					break;
				// Hand cards come from GetCardInfoList with Ability_TargetType.Hand. As in
				// ChoiceMyMonsterX, tarParams[0] is both the GetSelectNum argument and the minimum
				// count, and tarParams[1] becomes selectMax.
				case Ability_Target.ChoiceMyHandX:
					//自分の手札を対象に(X枚まで選択)

					GetCardInfoList(selfPlayer, Ability_TargetType.Hand, tarCardList, true, true);
					selectNum = GetSelectNum(tarCardList, tarParams[0]);
					selectMax = tarParams[1];
					if (tarCardList.Count == 0 || tarCardList.Count < tarParams[0])
					{
						nextCondition = false;
					}
					break;
				// Same as the hand case but reading the self trash.
				case Ability_Target.ChoiceMyTrashX:
					//自分の捨て札を対象に(X枚まで選択)

					GetCardInfoList(selfPlayer, Ability_TargetType.Trash, tarCardList, true, true);
					selectNum = GetSelectNum(tarCardList, tarParams[0]);
					selectMax = tarParams[1];
					if (tarCardList.Count == 0 || tarCardList.Count < tarParams[0])
					{
						nextCondition = false;
					}
					break;
				// selectNum starts from GetSelectNum with tarParams[0] but is replaced by
				// tarParams[1] when that is larger: with {1, 3} selectNum becomes 3, with {2, 1}
				// it keeps GetSelectNum's result. selectMax is not set here, so it later copies
				// selectNum.
				case Ability_Target.ChoiceRivalMonsterX:
					//選択　相手のモンスターカードX 枚まで（0 ~ X 枚）
					tarPlayer = oppoPlayer;

					GetUnitListByCategory(oppoFieldInfo.UnitList, tarUnitList, CardCategory.Monster, Op.Equal ,isAlive: true);
					GetUnitInfoList(tarUnitList, tarUnitList);
					selectNum = GetSelectNum(tarUnitList, tarParams[0]);
					if (tarParams[1] > tarParams[0])
					{
						selectNum = tarParams[1];
					}
					if (tarUnitList.Count == 0 || tarUnitList.Count < tarParams[0])
					{
						nextCondition = false;
					}
					break;
				// GetUnitListByActive is called with false and true before the Monster and isAlive
				// call; only an empty result fails the case, so tarParams[0] feeds GetSelectNum
				// but is not a minimum here.
				case Ability_Target.ChoiceRivalNonActiveMonster:
					//選択　相手の非活動モンスターカード（0 ~ X 枚）
					tarPlayer = oppoPlayer;
					GetUnitListByActive(oppoFieldInfo.UnitList, tarUnitList, false, true);
					GetUnitListByCategory(tarUnitList, tarUnitList, CardCategory.Monster, Op.Equal, isAlive : true);
					selectNum = GetSelectNum(tarUnitList, tarParams[0]);
					if (tarUnitList.Count == 0)
					{
						nextCondition = false;
					}
					break;
				// selectNum is 1 whatever tarParams holds; only tarParams[0] is read, as the level
				// bound given with Op.GrEq.
				case Ability_Target.ChoiceRivalMonsterLevelXorMore:
					//選択　選択レベルがX 以上の相手のモンスターカード　X
					tarPlayer = oppoPlayer;

					GetUnitListByLevel(oppoFieldInfo.UnitList, tarUnitList, tarParams[0], Op.GrEq);
					GetUnitListByCategory(tarUnitList, tarUnitList, CardCategory.Monster, Op.Equal ,isAlive: true);
					GetUnitInfoList(tarUnitList, tarUnitList);
					selectNum = 1;
					if (tarUnitList.Count == 0)
					{
						nextCondition = false;
					}
					break;
				// Cost, active state and category are applied in that order on one list;
				// tarParams[0] is the cost bound with Op.GrEq and tarParams[1] goes to
				// GetSelectNum.
				case Ability_Target.ChoiceRivalActiveMonster_CostXorMore:
					//選択　相手の活動中のモンスターカードで
					//CostがX 以上の，	Y 枚まで（Y 枚まで）
					tarPlayer = oppoPlayer;

					GetUnitListByCost(oppoFieldInfo.UnitList, tarUnitList,tarParams[0],Op.GrEq);
					GetUnitListByActive(tarUnitList, tarUnitList, true, true);
					GetUnitListByCategory(tarUnitList, tarUnitList, CardCategory.Monster, Op.Equal ,isAlive: true);

					selectNum = GetSelectNum(tarUnitList, tarParams[1]);
					if (tarUnitList.Count == 0)
					{
						nextCondition = false;
					}
					break;
				// tarParams[0] picks the field: 0 self, 1 opponent with tarPlayer switched, 2 both
				// with tarPlayer2 set and self units first. Any other value adds nothing, so the
				// case fails as empty. tarParams[1] is both the GetSelectNum argument and the
				// minimum count; later cases reuse this 0/1/2 selector.
				case Ability_Target.ChoiceXField_SelectY_NonActiveMonster:
					//選択　以下の全てのフィールドの非活動モンスターから　Y 枚まで
					//0:自分の場	1：相手の場	2：自分と相手の場
					if (tarParams[0] == 0)
					{
						GetUnitInfoList(selfFieldInfo.UnitList, tarUnitList);
					}
					else if (tarParams[0] == 1)
					{
						tarPlayer = oppoPlayer;
						GetUnitInfoList(oppoFieldInfo.UnitList, tarUnitList);
					}
					else if (tarParams[0] == 2)
					{
						tarPlayer2 = oppoPlayer;
						GetUnitInfoList(selfFieldInfo.UnitList, tarUnitList);
						GetUnitInfoList(oppoFieldInfo.UnitList, tarUnitList);
					}
					GetUnitListByActive(tarUnitList, tarUnitList, false, true);
					GetUnitListByCategory(tarUnitList, tarUnitList, CardCategory.Monster, Op.Equal ,isAlive: true);
					selectNum = GetSelectNum(tarUnitList, tarParams[1]);
					if (tarUnitList.Count == 0 || tarUnitList.Count < tarParams[1])
					{
						nextCondition = false;
					}
					break;
				// Unlike ChoiceMyField_ElementX, this case passes tarParams[1] to GetSelectNum
				// instead of fixing selectNum at 1, and it fails only on an empty list.
				case Ability_Target.MyField_ElementX:
					//対象　自分のフィールドのモンスターのエレメントが属性Xの時 X
					//対象　自分フィールドモンスター　X
					GetUnitListByElem(selfFieldInfo.UnitList, tarUnitList, (CardColor)tarParams[0], Op.Equal);
					GetUnitListByCategory(tarUnitList, tarUnitList, CardCategory.Monster, Op.Equal ,isAlive: true);
					selectNum = GetSelectNum(tarUnitList, tarParams[1]);
					if (tarUnitList.Count == 0)
					{
						nextCondition = false;
					}
					break;
				// tarParams[0] is given to GetUnitListByBP with Op.GrEq and tarParams[1] goes to
				// GetSelectNum.
				case Ability_Target.ChoiceRivalMonster_BpXorMore:
					//選択　BpがXパワー以上の相手のモンスターカード　Z 枚まで
					tarPlayer = oppoPlayer;
					GetUnitListByBP(oppoFieldInfo.UnitList, tarUnitList, tarParams[0], Op.GrEq);
					GetUnitListByCategory(tarUnitList, tarUnitList, CardCategory.Monster, Op.Equal ,isAlive: true);
					selectNum = GetSelectNum(tarUnitList, tarParams[1]);
					if (tarUnitList.Count == 0)
					{
						nextCondition = false;
					}
					break;
				// Same flow as ChoiceRivalActiveMonster_CostXorMore, with Op.LeEq for the cost
				// bound.
				case Ability_Target.ChoiceRivalActiveMonster_CostXorUnder:
					//選択　以下条件の相手のモンスターカード（0 枚〜 Y 枚）　コストがX 以下の
					tarPlayer = oppoPlayer;

					GetUnitListByCost(oppoFieldInfo.UnitList, tarUnitList, tarParams[0], Op.LeEq);
					GetUnitListByActive(tarUnitList, tarUnitList, true, true);
					GetUnitListByCategory(tarUnitList, tarUnitList, CardCategory.Monster, Op.Equal ,isAlive: true);
					selectNum = GetSelectNum(tarUnitList, tarParams[1]);
					if (tarUnitList.Count == 0)
					{
						nextCondition = false;
					}
					break;
				// Race comes from tarParams[0] as CardRace and tarParams[1] is the count. When
				// tarParams[2] is 1, the unit at checkTargetHandle is removed after the category
				// call, so the minimum check sees the shorter list. With three qualifying units
				// that include the source and {race, 3, 1}, two remain and the case fails.
				case Ability_Target.ChoiceMyField_RaceXSelectY:
					//対象　選択　：自分のカードから以下条件を　Bパワー
					//種族がXの時で選択　Y　
					GetUnitListByRace(selfFieldInfo.UnitList, tarUnitList, (CardRace)tarParams[0], Op.Equal);
					GetUnitListByCategory(tarUnitList, tarUnitList, CardCategory.Monster, Op.Equal ,isAlive: true);
					if(tarParams[2] == 1 )
                    {
						GetUnitListByIndex(tarUnitList, tarUnitList, checkTargetHandle, Op.Not);
					}
					selectNum = GetSelectNum(tarUnitList, tarParams[1]);
					if (tarUnitList.Count == 0 || tarUnitList.Count < tarParams[1])
					{
						nextCondition = false;
					}
					break;
				// Here the field selector is tarParams[1] (0 self, 1 opponent, 2 both) and
				// tarParams[0] is the count, the reverse of the XField cases; GetUnitListByAbility
				// is given false for each field read. tarPlayer is not changed for any selector.
				case Ability_Target.ChoiceMyNonAbilityMonsterX:
					//選択　自分の能力を持たないモンスターカードから　X 枚
					//以下条件の対象で選択
					//0:自分の場のみ	1：相手の場のみ	2：自分と相手の場
					switch (tarParams[1])
					{
						case 0:
							//自分の場のみ
							GetUnitListByAbility(selfFieldInfo.UnitList, tarUnitList, false);
							break;
						case 1:
							//相手の場のみ
							GetUnitListByAbility(oppoFieldInfo.UnitList, tarUnitList, false);
							break;
						case 2:
							//自分と相手の場
							GetUnitListByAbility(selfFieldInfo.UnitList, tarUnitList, false);
							GetUnitListByAbility(oppoFieldInfo.UnitList, tarUnitList, false);
							break;
					}
					GetUnitListByCategory(tarUnitList, tarUnitList, CardCategory.Monster, Op.Equal ,isAlive: true);
					selectNum = GetSelectNum(tarUnitList, tarParams[0]);
					if (tarUnitList.Count == 0 || tarUnitList.Count < tarParams[0])
					{
						nextCondition = false;
					}
					break;
				// Race and count work as in ChoiceMyField_RaceXSelectY, on the opponent's field
				// and without the option to remove the source unit.
				case Ability_Target.ChoiceRivalField_RaceXSelectY:
					//選択　相手フィールド　種族がXの時　Y　
					tarPlayer = oppoPlayer;
					GetUnitListByRace(oppoFieldInfo.UnitList, tarUnitList, (CardRace)tarParams[0], Op.Equal);
					GetUnitListByCategory(tarUnitList, tarUnitList, CardCategory.Monster, Op.Equal ,isAlive: true);
					selectNum = GetSelectNum(tarUnitList, tarParams[1]);
					if (tarUnitList.Count == 0 || tarUnitList.Count < tarParams[1])
					{
						nextCondition = false;
					}
					break;
				// Each field is read through the element call with Op.Not against tarParams[0],
				// self first, before the category call; neither tarPlayer nor tarPlayer2 is
				// changed.
				case Ability_Target.ChoiceField_ElementXOutsideSelectY:
					//選択　以下の全てのフィールドで、
					//エレメントBが属性Xではないモンスターから　Y　
					//対象　	全てのフィールド　属性Xを除く　　Y
					GetUnitListByElem(selfFieldInfo.UnitList, tarUnitList, (CardColor)tarParams[0], Op.Not);
					GetUnitListByElem(oppoFieldInfo.UnitList, tarUnitList, (CardColor)tarParams[0], Op.Not);
					GetUnitListByCategory(tarUnitList, tarUnitList, CardCategory.Monster, Op.Equal ,isAlive: true);
					selectNum = GetSelectNum(tarUnitList, tarParams[1]);
					if (tarUnitList.Count == 0 || tarUnitList.Count < tarParams[1])
					{
						nextCondition = false;
					}
					break;
				// Race counterpart of the case above: both fields are read with Op.Not against
				// tarParams[0] as CardRace, and tarParams[1] is both the count and the minimum.
				case Ability_Target.ChoiceField_RaceXOutsideSelectY:
					//対象　以下の全てのフィールドで、
					//種族がXではないモンスターから　Y　
					GetUnitListByRace(selfFieldInfo.UnitList, tarUnitList, (CardRace)tarParams[0], Op.Not);
					GetUnitListByRace(oppoFieldInfo.UnitList, tarUnitList, (CardRace)tarParams[0], Op.Not);
					GetUnitListByCategory(tarUnitList, tarUnitList, CardCategory.Monster, Op.Equal ,isAlive: true);
					selectNum = GetSelectNum(tarUnitList, tarParams[1]);
					if (tarUnitList.Count == 0 || tarUnitList.Count < tarParams[1])
					{
						nextCondition = false;
					}
					break;
				// GetUnitListByBP is given Op.Equal here, so tarParams[0] is compared as an exact
				// BP value rather than as a bound.
				case Ability_Target.ChoiceRivalField_BpXSelectY:
					//対象　以下の全てのフィールドでBパワーがXの相手のモンスターから　Y　
					//ポタージュスープ	

					tarPlayer = oppoPlayer;
					GetUnitListByBP(oppoFieldInfo.UnitList, tarUnitList, tarParams[0], Op.Equal);
					GetUnitListByCategory(tarUnitList, tarUnitList, CardCategory.Monster, Op.Equal ,isAlive: true);
					selectNum = GetSelectNum(tarUnitList, tarParams[1]);

					if (tarUnitList.Count == 0 || tarUnitList.Count < tarParams[1])
					{
						nextCondition = false;
					}
					break;
				// Like ChoiceMyHandX but reading the opponent's hand, with tarPlayer switched to
				// the opponent.
				case Ability_Target.ChoiceRivalHandX:
					//対象　相手の手札　X
					//選択　相手の手札　X
					tarPlayer = oppoPlayer;
                    GetCardInfoList(oppoPlayer, Ability_TargetType.Hand, tarCardList, true, true);
					selectNum = GetSelectNum(tarCardList, tarParams[0]);
					selectMax = tarParams[1];
					if (tarCardList.Count == 0 || tarCardList.Count < tarParams[0])
					{
						nextCondition = false;
					}
					break;
				// Deck version of ChoiceMyHandX: tarParams[0] is the minimum and the GetSelectNum
				// argument, tarParams[1] the selection maximum.
				case Ability_Target.ChoiceMyDeckX:
					//対象　自分のデッキから　X
					//選択　自分の山札　X
					GetCardInfoList(selfPlayer, Ability_TargetType.Deck, tarCardList, true, true);
					selectNum = GetSelectNum(tarCardList, tarParams[0]);
					selectMax = tarParams[1];
					if (tarCardList.Count == 0 || tarCardList.Count < tarParams[0])
					{
						nextCondition = false;
					}
					break;
				// The cost bound tarParams[0] with Op.LeEq is applied to each field as it is read,
				// then the category call and GetUnitInfoList run over the merged list;
				// tarParams[1] is both count and minimum.
				case Ability_Target.ChoiceAllField_CostXUnderSelectY:
					//対象　全てのフィールドで　
					//コスト　X 以下のモンスターから　Y　
					tarPlayer2 = oppoPlayer;
					GetUnitListByCost(selfFieldInfo.UnitList, tarUnitList, tarParams[0], Op.LeEq);
					GetUnitListByCost(oppoFieldInfo.UnitList, tarUnitList, tarParams[0], Op.LeEq);
					GetUnitListByCategory(tarUnitList, tarUnitList, CardCategory.Monster, Op.Equal, isAlive: true);
					GetUnitInfoList(tarUnitList, tarUnitList);
					selectNum = GetSelectNum(tarUnitList, tarParams[1]);
					if (tarUnitList.Count == 0 || tarUnitList.Count < tarParams[1])
					{
						nextCondition = false;
					}
					break;
				// tarParams[0] picks the field and tarParams[2] picks the unit to leave out: 1
				// means the trigger card's handle, any other value the source handle. The case
				// sets randomSelectNum from tarParams[1] and never sets selectNum, so both
				// selectNum and selectMax end at zero.
				case Ability_Target.RandomChoice_XFiled_SelectY_ZOutside:
					//ランダム　Z　を除く　以下のカードから　Y　（XとZの重複なし）
					//0：自分の場	1：相手の場	2：自分と相手の場
					if (tarParams[0] == 0)
					{
						GetUnitInfoList(selfFieldInfo.UnitList, tarUnitList);
						CardHandle exceptHandle = checkTargetHandle;
						if (tarParams[2] == 1)
						{
							exceptHandle = triggerInfo.CardHandle;
						}
						ServerUnitInfo exceptUnit = null;
						// The excluded unit is looked up on the self field when selfPlayer is the
						// OrgPlayerId player and on the opponent's field otherwise.
						if (selfPlayer.Index == OrgPlayerId)
						{
							exceptUnit = selfFieldInfo.GetUnit(exceptHandle);
						}
						else
						{
							exceptUnit = oppoFieldInfo.GetUnit(exceptHandle);
						}

						if (exceptUnit == null || exceptUnit.IsDead)
						{
							//対象のユニットが死んでいるとき
							//コンボを発火させようとしているが、その瞬間に倒されているとき発火しないでおく
							nextCondition = false;
							// This break leaves the whole switch, so randomSelectNum is not set
							// when the excluded unit is missing or dead.
							break;
						}
						// The exclusion runs on the self units only; selector 1 makes neither the
						// exclusion nor the liveness check.
						GetUnitListByIndex(tarUnitList, tarUnitList, exceptHandle, Op.Not);
					}
					else if (tarParams[0] == 1)
					{
						tarPlayer = oppoPlayer;
						GetUnitInfoList(oppoFieldInfo.UnitList, tarUnitList);
					}
					else if (tarParams[0] == 2)
					{
						tarPlayer2 = oppoPlayer;
						GetUnitInfoList(selfFieldInfo.UnitList, tarUnitList);

						CardHandle exceptHandle = checkTargetHandle;
						if (tarParams[2] == 1)
						{
							exceptHandle = triggerInfo.CardHandle;
						}
						ServerUnitInfo exceptUnit = null;
						if (selfPlayer.Index == OrgPlayerId)
						{
							exceptUnit = selfFieldInfo.GetUnit(exceptHandle);
						}
						else
						{
							exceptUnit = oppoFieldInfo.GetUnit(exceptHandle);
						}
						if (exceptUnit == null || exceptUnit.IsDead)
						{
							//対象のユニットが死んでいるとき
							//コンボを発火させようとしているが、その瞬間に倒されているとき発火しないでおく
							nextCondition = false;
							break;
						}
						GetUnitListByIndex(tarUnitList, tarUnitList, exceptHandle, Op.Not);
						// Opponent units are appended after the exclusion, so for selector 2 the
						// excluded handle is removed from the self part only.
						GetUnitInfoList(oppoFieldInfo.UnitList, tarUnitList);
					}

					randomSelectNum = tarParams[1];
					if (tarUnitList.Count == 0)
					{
						nextCondition = false;
					}
					break;

				// Like the ZOutside case without any exclusion, but with the Monster and isAlive
				// call applied to the gathered list; tarParams[1] becomes randomSelectNum and
				// selectNum stays zero.
				case Ability_Target.RandomChoice_XFiled_SelectY:
					//ランダム　以下のカードから　Y　を対象プレイヤー？
					//0：自分の場	1：相手の場	2：自分と相手の場
					if (tarParams[0] == 0)
					{
						GetUnitInfoList(selfFieldInfo.UnitList, tarUnitList);
					}
					else if (tarParams[0] == 1)
					{
						tarPlayer = oppoPlayer;
						GetUnitInfoList(oppoFieldInfo.UnitList, tarUnitList);
					}
					else if (tarParams[0] == 2)
					{
						tarPlayer2 = oppoPlayer;
						GetUnitInfoList(selfFieldInfo.UnitList, tarUnitList);
						GetUnitInfoList(oppoFieldInfo.UnitList, tarUnitList);
					}
					GetUnitListByCategory(tarUnitList, tarUnitList, CardCategory.Monster, Op.Equal, isAlive: true);
					randomSelectNum = tarParams[1];
					if (tarUnitList.Count == 0)
					{
						nextCondition = false;
					}
					break;
				// After the chosen field is gathered and filtered, the trigger unit must still
				// exist and be alive. It is looked up on the self field when selfPlayer is the
				// OrgPlayerId player and on the opponent's field otherwise. It is only checked,
				// never added to tarUnitList, and a missing or dead trigger ends the case through
				// break before selectNum is set.
				case Ability_Target.ChoiceXField_SelectY_AndTriggerMonster:
					//選択　以下のカードから　Y　＆　発動モンスター
					//0：自分の場	1：相手の場	2：自分と相手の場
					if (tarParams[0] == 0)
					{
						GetUnitInfoList(selfFieldInfo.UnitList, tarUnitList);
					}
					else if (tarParams[0] == 1)
					{
						tarPlayer = oppoPlayer;
						GetUnitInfoList(oppoFieldInfo.UnitList, tarUnitList);
					}
					else if (tarParams[0] == 2)
					{
						tarPlayer2 = oppoPlayer;
						GetUnitInfoList(selfFieldInfo.UnitList, tarUnitList);
						GetUnitInfoList(oppoFieldInfo.UnitList, tarUnitList);
					}
					GetUnitListByCategory(tarUnitList, tarUnitList, CardCategory.Monster, Op.Equal, isAlive: true);
					ServerUnitInfo triggerChkUnit = null;
					if (selfPlayer.Index == OrgPlayerId)
					{
						triggerChkUnit = selfFieldInfo.GetUnit(triggerInfo.CardHandle);
					}
					else
					{
						triggerChkUnit = oppoFieldInfo.GetUnit(triggerInfo.CardHandle);
					}
					if(triggerChkUnit == null || triggerChkUnit.IsDead)
                    {
						nextCondition = false;
						break;
					}
					selectNum = GetSelectNum(tarUnitList, tarParams[1]);

					if (tarUnitList.Count == 0 || tarUnitList.Count < tarParams[1])
					{
						nextCondition = false;
					}
					break;
				// Level bound tarParams[0] with Op.LeEq is applied to both fields, then the
				// category call and GetUnitInfoList run on the merged list; tarParams[1] is both
				// count and minimum.
				case Ability_Target.ChoiceAllField_LevelXUnder_SelectY:
					// 選択　対象　全てのフィールドでLevelがX 以下のモンスターから　Y
					tarPlayer2 = oppoPlayer;
					GetUnitListByLevel(selfFieldInfo.UnitList, tarUnitList, tarParams[0], Op.LeEq);
					GetUnitListByLevel(oppoFieldInfo.UnitList, tarUnitList, tarParams[0], Op.LeEq);
					GetUnitListByCategory(tarUnitList, tarUnitList, CardCategory.Monster, Op.Equal, isAlive: true);
					GetUnitInfoList(tarUnitList, tarUnitList);
					selectNum = GetSelectNum(tarUnitList, tarParams[1]);
					if (tarUnitList.Count == 0 || tarUnitList.Count < tarParams[1])
					{
						nextCondition = false;
					}
					break;
				// Same as the case above with Op.GrEq for the level bound.
				case Ability_Target.ChoiceAllField_LevelXMore_SelectY:
					// 選択　対象　全てのフィールドでLevelがX 以上のモンスターから　Y
					tarPlayer2 = oppoPlayer;
					GetUnitListByLevel(selfFieldInfo.UnitList, tarUnitList, tarParams[0], Op.GrEq);
					GetUnitListByLevel(oppoFieldInfo.UnitList, tarUnitList, tarParams[0], Op.GrEq);
					GetUnitListByCategory(tarUnitList, tarUnitList, CardCategory.Monster, Op.Equal, isAlive: true);
					GetUnitInfoList(tarUnitList, tarUnitList);
					selectNum = GetSelectNum(tarUnitList, tarParams[1]);
					if (tarUnitList.Count == 0 || tarUnitList.Count < tarParams[1])
					{
						nextCondition = false;
					}
					break;
				// After the field and category steps, one battle unit is removed: AtkHandle when
				// btlInfo.PlayerId equals selfPlayer.Index, BlkHandle otherwise. btlInfo is
				// dereferenced, so this case needs battle info to be present.
				case Ability_Target.ChoiceXField_MyBattleMonsterOutside_SelectY:
					//選択　以下のカードから　Y　　　以下のカードを除く　
					//以下のカードを除く
					if (tarParams[0] == 0)
					{
						GetUnitInfoList(selfFieldInfo.UnitList, tarUnitList);
					}
					else if (tarParams[0] == 1)
					{
						tarPlayer = oppoPlayer;
						GetUnitInfoList(oppoFieldInfo.UnitList, tarUnitList);
					}
					else if (tarParams[0] == 2)
					{
						tarPlayer2 = oppoPlayer;
						GetUnitInfoList(selfFieldInfo.UnitList, tarUnitList);
						GetUnitInfoList(oppoFieldInfo.UnitList, tarUnitList);
					}
					GetUnitListByCategory(tarUnitList, tarUnitList, CardCategory.Monster, Op.Equal ,isAlive : true);

					if (btlInfo.PlayerId == selfPlayer.Index)
					{
						//0:自分の場　であれば
						GetUnitListByHandle(tarUnitList, tarUnitList,btlInfo.AtkHandle,Op.Not);
					}
					else
					{
						//1：相手の場　であれば
						GetUnitListByHandle(tarUnitList, tarUnitList, btlInfo.BlkHandle, Op.Not);
					}
					selectNum = GetSelectNum(tarUnitList, tarParams[1]);
					if (tarUnitList.Count == 0 || tarUnitList.Count < tarParams[1])
					{
						nextCondition = false;
					}
					break;

				// The opponent's units are read through the element call with Op.Not against
				// tarParams[0], followed by the usual count and minimum from tarParams[1].
				case Ability_Target.ChoiceRivalField_ExeptXElement_SelectY:
					// 選択　対象　相手のフィールドでエレメントがXのモンスター以外から　Y
					tarPlayer = oppoPlayer;
					GetUnitListByElem(oppoFieldInfo.UnitList, tarUnitList, (CardColor)tarParams[0], Op.Not);
					GetUnitListByCategory(tarUnitList, tarUnitList, CardCategory.Monster, Op.Equal, isAlive: true);
					GetUnitInfoList(tarUnitList, tarUnitList);
					selectNum = GetSelectNum(tarUnitList, tarParams[1]);
					if (tarUnitList.Count == 0 || tarUnitList.Count < tarParams[1])
					{
						nextCondition = false;
					}
					break;

				// The opposing monsters from the category call are turned into an index table,
				// CreateRandomTable gets that table with tarParams[0] and dchk true, and
				// ReplaceIdList writes the result back into tarUnitList, which is both source and
				// destination. selectNum is then taken from the resulting list, not from
				// tarParams.
				case Ability_Target.RivalField_RandomX:
					// ランダム　相手フィールドでXのモンスター　対象プレイヤー　自分
					tarPlayer = oppoPlayer;
					GetUnitListByCategory(oppoFieldInfo.UnitList, tarUnitList, CardCategory.Monster, Op.Equal, isAlive: true);
					ReplaceIdList(tarUnitList, CreateRandomTable(CreateIndexTable(tarUnitList), tarParams[0], dchk: true), tarUnitList);

					selectNum = GetSelectNum(tarUnitList);
					if (tarUnitList.Count == 0)
					{
						nextCondition = false;
					}
					break;
				// Same filters as ChoiceRivalNonActiveMonster, but tarPlayer is not switched and
				// remains selfPlayer.
				case Ability_Target.RivalField_NonActiveMonster:
					//対象　相手の非行動モンスター
					GetUnitListByActive(oppoFieldInfo.UnitList, tarUnitList, false ,true);
					GetUnitListByCategory(tarUnitList, tarUnitList, CardCategory.Monster, Op.Equal ,isAlive : true);
					selectNum = GetSelectNum(tarUnitList, tarParams[0]);
					if (tarUnitList.Count == 0)
					{
						nextCondition = false;
					}
					break;

				// tmpUnitList gathers the chosen field's monsters from the category call, and an
				// empty list ends the case at once through break. The scan keeps every unit tied
				// with the current extreme value of GetBp(true) and restarts the list when a
				// strictly higher (tarParams[1] 0) or lower (1) value appears. With BPs 3000,
				// 5000, 5000 and tarParams[1] 0, the second unit clears the list and raises the
				// mark, and the third ties it.
				case Ability_Target.SelectXFieldMonster_HighAndLowBp:
					// 選択　以下のカードから　モンスターBパワー 高い　Bパワーが低い カードはランダム
					List<ServerUnitInfo> tmpUnitList = new List<ServerUnitInfo>();

					if (tarParams[0] == 0)
					{
						GetUnitInfoList(selfFieldInfo.UnitList, tmpUnitList);
					}
					else if (tarParams[0] == 1)
					{
						tarPlayer = oppoPlayer;
						GetUnitInfoList(oppoFieldInfo.UnitList, tmpUnitList);
					}
					else if (tarParams[0] == 2)
					{
						tarPlayer2 = oppoPlayer;
						GetUnitInfoList(selfFieldInfo.UnitList, tmpUnitList);
						GetUnitInfoList(oppoFieldInfo.UnitList, tmpUnitList);
					}
					GetUnitListByCategory(tmpUnitList, tmpUnitList, CardCategory.Monster, Op.Equal ,isAlive : true);
					if (tmpUnitList.Count == 0)
					{
						nextCondition = false;
						break;
					}
					// The first unit seeds the comparison, so on the first pass it is added
					// through the equality check.
					int difBp = tmpUnitList[0].GetBp(true);

					List<ServerUnitInfo> highUnitList = new List<ServerUnitInfo>();
					foreach (ServerUnitInfo tmpUnit in tmpUnitList)
					{
						if (difBp == tmpUnit.GetBp(true))
						{
							highUnitList.Add(tmpUnit);
						}

						// Any tarParams[1] other than 0 or 1 skips both comparisons, so only units
						// whose BP equals the first unit's are kept.
						if (tarParams[1] == 0)
						{
							//高い方
							if (difBp < tmpUnit.GetBp(true))
							{
								highUnitList.Clear();
								highUnitList.Add(tmpUnit);
								difBp = tmpUnit.GetBp(true);
							}
						}
						else if (tarParams[1] == 1)
						{
							//低い方
							if (difBp > tmpUnit.GetBp(true))
							{
								highUnitList.Clear();
								highUnitList.Add(tmpUnit);
								difBp = tmpUnit.GetBp(true);
							}
						}
					}

					//その中からランダムチョイス
					int rndParam = BattleRandom.Instance.Next(highUnitList.Count);
					// The index from BattleRandom.Instance.Next, given the tie count, picks one
					// unit among the ties; exactly one unit goes into tarUnitList, and selectNum
					// is derived from that list.
					tarUnitList.Add(highUnitList[rndParam]);
					//選択数
					selectNum = GetSelectNum(tarUnitList);

					if (tarUnitList.Count == 0)
					{
						nextCondition = false;
					}
					break;
				// Mirror of ChoiceRivalMonsterLevelXorMore with Op.LeEq; selectNum is fixed at 1.
				case Ability_Target.ChoiceRivalMonsterLevelXorUnder:
					//選択　相手のモンスター　Levelがボーダーのモンスター
					//対象　相手のレベル1以下モンスターX 
					//　選択　相手のモンスターカード　X
					tarPlayer = oppoPlayer;
					GetUnitListByLevel(oppoFieldInfo.UnitList, tarUnitList, tarParams[0], Op.LeEq);
					GetUnitListByCategory(tarUnitList, tarUnitList, CardCategory.Monster, Op.Equal, isAlive: true);
					GetUnitInfoList(tarUnitList, tarUnitList);
					selectNum = 1;
					if (tarUnitList.Count == 0)
					{
						nextCondition = false;
					}
					break;
				// Unlike OtherMonster, the source unit is removed after both fields are merged,
				// through GetUnitListByHandle, so the exclusion applies to either side;
				// tarParams[1] is both count and minimum.
				case Ability_Target.ChoiceXfiled_SelectY_OtherMonster:
					//選択　以下のカードから　Y　　（XとZの重複なし、）　他のモンスター
					//0：自分の場	1：相手の場	2：自分と相手の場
					if (tarParams[0] == 0)
					{
						GetUnitInfoList(selfFieldInfo.UnitList, tarUnitList);
					}
					else if (tarParams[0] == 1)
					{
						tarPlayer = oppoPlayer;
						GetUnitInfoList(oppoFieldInfo.UnitList, tarUnitList);
					}
					else if (tarParams[0] == 2)
					{
						tarPlayer2 = oppoPlayer;
						GetUnitInfoList(selfFieldInfo.UnitList, tarUnitList);
						GetUnitInfoList(oppoFieldInfo.UnitList, tarUnitList);
					}
					GetUnitListByHandle(tarUnitList, tarUnitList, checkTargetHandle, Op.Not);
					GetUnitListByCategory(tarUnitList, tarUnitList, CardCategory.Monster, Op.Equal ,isAlive : true);
					selectNum = GetSelectNum(tarUnitList, tarParams[1]);
					if (tarUnitList.Count == 0 || tarUnitList.Count < tarParams[1])
					{
						nextCondition = false;
					}
					break;
				// The plain field choice: selector tarParams[0], then the Monster and isAlive
				// call, then tarParams[1] as count and minimum. Several cases above repeat this
				// gathering step before adding their own filter.
				case Ability_Target.ChoiceXField_SelectY:
					//選択　以下のカードから　Y　
					//0：自分の場	1：相手の場	2：自分と相手の場
					if (tarParams[0] == 0)
					{
						GetUnitInfoList(selfFieldInfo.UnitList, tarUnitList);
					}
					else if (tarParams[0] == 1)
					{
						tarPlayer = oppoPlayer;
						GetUnitInfoList(oppoFieldInfo.UnitList, tarUnitList);
					}
					else if (tarParams[0] == 2)
					{
						tarPlayer2 = oppoPlayer;
						GetUnitInfoList(selfFieldInfo.UnitList, tarUnitList);
						GetUnitInfoList(oppoFieldInfo.UnitList, tarUnitList);
					}
					GetUnitListByCategory(tarUnitList, tarUnitList, CardCategory.Monster, Op.Equal, isAlive: true);
					selectNum = GetSelectNum(tarUnitList, tarParams[1]);
					if (tarUnitList.Count == 0 || tarUnitList.Count < tarParams[1])
					{
						nextCondition = false;
					}
					break;
				// Level bound tarParams[1] with Op.GrEq is applied to the chosen field; selectNum
				// comes from the list alone, and only an empty list fails the case.
				case Ability_Target.XField_LevelYorMore:
					//対象　以下のカードから　Level Y以上
					if (tarParams[0] == 0)
					{
						GetUnitInfoList(selfFieldInfo.UnitList, tarUnitList);
					}
					else if (tarParams[0] == 1)
					{
						tarPlayer = oppoPlayer;
						GetUnitInfoList(oppoFieldInfo.UnitList, tarUnitList);
					}
					else if (tarParams[0] == 2)
					{
						tarPlayer2 = oppoPlayer;
						GetUnitInfoList(selfFieldInfo.UnitList, tarUnitList);
						GetUnitInfoList(oppoFieldInfo.UnitList, tarUnitList);
					}
					GetUnitListByLevel(tarUnitList, tarUnitList, tarParams[1], Op.GrEq);
					GetUnitListByCategory(tarUnitList, tarUnitList, CardCategory.Monster, Op.Equal, isAlive: true);
					selectNum = GetSelectNum(tarUnitList);
					if (tarUnitList.Count == 0)
					{
						nextCondition = false;
					}
					break;
				// Same as XField_LevelYorMore with Op.LeEq.
				case Ability_Target.XField_LevelYorUnder:
					//対象　以下のカードから　Level Y以下
					if (tarParams[0] == 0)
					{
						GetUnitInfoList(selfFieldInfo.UnitList, tarUnitList);
					}
					else if (tarParams[0] == 1)
					{
						tarPlayer = oppoPlayer;
						GetUnitInfoList(oppoFieldInfo.UnitList, tarUnitList);
					}
					else if (tarParams[0] == 2)
					{
						tarPlayer2 = oppoPlayer;
						GetUnitInfoList(selfFieldInfo.UnitList, tarUnitList);
						GetUnitInfoList(oppoFieldInfo.UnitList, tarUnitList);
					}
					GetUnitListByLevel(tarUnitList, tarUnitList, tarParams[1], Op.LeEq);
					GetUnitListByCategory(tarUnitList, tarUnitList, CardCategory.Monster, Op.Equal, isAlive: true);
					selectNum = GetSelectNum(tarUnitList);
					if (tarUnitList.Count == 0)
					{
						nextCondition = false;
					}
					break;
		
				// Element tarParams[0] is applied to each field while reading, then race
				// tarParams[1] and the category call run on the merged list.
				case Ability_Target.AllField_ElementXRaceY:
					//対象　全てのフィールドで
					//対象　属性がXでかつ　種族がYのモンスター
					tarPlayer2 = oppoPlayer;
					GetUnitListByElem(selfFieldInfo.UnitList, tarUnitList, (CardColor)tarParams[0], Op.Equal);
					GetUnitListByElem(oppoFieldInfo.UnitList, tarUnitList, (CardColor)tarParams[0], Op.Equal);
					GetUnitListByRace(tarUnitList, tarUnitList, (CardRace)tarParams[1], Op.Equal);
					GetUnitListByCategory(tarUnitList, tarUnitList, CardCategory.Monster, Op.Equal ,isAlive: true);
					selectNum = GetSelectNum(tarUnitList);
					if (tarUnitList.Count == 0)
					{
						nextCondition = false;
					}
					break;

				// Same as AllField_ElementXRaceY, except that the element call uses Op.Not.
				case Ability_Target.AllField_RaceYMonsterExceptElementX:
					//対象　全てのフィールドで
					//対象　属性がXではなくてかつ　種族がYのモンスター
					tarPlayer2 = oppoPlayer;
					GetUnitListByElem(selfFieldInfo.UnitList, tarUnitList, (CardColor)tarParams[0], Op.Not);
					GetUnitListByElem(oppoFieldInfo.UnitList, tarUnitList, (CardColor)tarParams[0], Op.Not);
					GetUnitListByRace(tarUnitList, tarUnitList, (CardRace)tarParams[1], Op.Equal);
					GetUnitListByCategory(tarUnitList, tarUnitList, CardCategory.Monster, Op.Equal ,isAlive: true);
					selectNum = GetSelectNum(tarUnitList);
					if (tarUnitList.Count == 0)
					{
						nextCondition = false;
					}
					break;
				// Self-field counterpart of RivalField_RandomX: a random table of tarParams[0]
				// entries, with tarPlayer left at selfPlayer.
				case Ability_Target.MyField_RandomX:
					//対象　自分フィールドでランダム　X　
					GetUnitListByCategory(selfFieldInfo.UnitList, tarUnitList, CardCategory.Monster, Op.Equal, isAlive: true);
					ReplaceIdList(tarUnitList, CreateRandomTable(CreateIndexTable(tarUnitList), tarParams[0], dchk: true), tarUnitList);

					selectNum = GetSelectNum(tarUnitList);
					if (tarUnitList.Count == 0)
					{
						nextCondition = false;
					}
					break;
				// Race tarParams[0], then level tarParams[1] with Op.Equal, then the category
				// call; selectNum is taken from the list.
				case Ability_Target.MyField_RaceXLevelY:

					//対象　自分フィールドで種族がXでかつようLebelがY 

					GetUnitListByRace(selfFieldInfo.UnitList, tarUnitList, (CardRace)tarParams[0], Op.Equal);
					GetUnitListByLevel(tarUnitList, tarUnitList, tarParams[1], Op.Equal);
					GetUnitListByCategory(tarUnitList, tarUnitList, CardCategory.Monster, Op.Equal ,isAlive: true);

					selectNum = GetSelectNum(tarUnitList);
					if (tarUnitList.Count == 0)
					{
						nextCondition = false;
					}
					break;
				// Opponent-trash version of ChoiceMyTrashX: tarParams[0] is the minimum and the
				// GetSelectNum argument, tarParams[1] is selectMax.
				case Ability_Target.ChoiceRivalTrashX:
					//選択　相手の捨て札　X 枚
					tarPlayer = oppoPlayer;
					GetCardInfoList(oppoPlayer, Ability_TargetType.Trash, tarCardList, true, true);
					selectNum = GetSelectNum(tarCardList, tarParams[0]);
					selectMax = tarParams[1];
					if (tarCardList.Count == 0 || tarCardList.Count < tarParams[0])
					{
						nextCondition = false;
					}
					break;
				// tarParams[1] is cast to Op, so the cost comparison itself comes from data: {3,
				// (int)Op.LeEq, race} gives the cost call 3 and LeEq. The category calls pass
				// Monster with Op.Equal and EvoMonster with Op.Not, then a one-entry random table
				// is built, and selectNum is fixed at 1.
				case Ability_Target.RandomChoiceMyTrash_CostXYAndZRace:
					//対策　自分の捨て札　コスト　X　でYでかつ　種族がZ
					GetCardInfoList(selfPlayer, Ability_TargetType.Trash, tarCardList, true, true);
					GetCardInfoListByCost(tarCardList, tarCardList, tarParams[0], (Op)tarParams[1]);
					GetCardInfoListByRace(tarCardList, tarCardList, (CardRace)tarParams[2], Op.Equal);
					GetCardInfoListByCategory(tarCardList, tarCardList, CardCategory.Monster, Op.Equal);
					GetCardInfoListByCategory(tarCardList, tarCardList, CardCategory.EvoMonster, Op.Not);
					ReplaceIdList(tarCardList, CreateRandomTable(CreateIndexTable(tarCardList), 1, dchk: true), tarCardList);
					selectNum = 1;
					if (tarCardList.Count == 0)
					{
						nextCondition = false;
					}
					break;
				// Cost bound tarParams[0] with Op.LeEq on the opposing field, tarParams[1] as
				// count and minimum; tarPlayer is left at selfPlayer.
				case Ability_Target.ChoiceRivalField_CostXUnderSelectY:
					//対象　相手のフィールドで　コストX以下のモンスター
					//選択　相手のモンスター　Y
					GetUnitListByCost(oppoFieldInfo.UnitList, tarUnitList, tarParams[0], Op.LeEq);
					GetUnitListByCategory(tarUnitList, tarUnitList, CardCategory.Monster, Op.Equal ,isAlive: true);
					GetUnitInfoList(tarUnitList, tarUnitList);
					selectNum = GetSelectNum(tarUnitList, tarParams[1]);
					if (tarUnitList.Count == 0 || tarUnitList.Count < tarParams[1])
					{
						nextCondition = false;
					}
					break;
				// Same as the case above with Op.GrEq for the cost bound.
				case Ability_Target.ChoiceRivalField_CostXorMoreSelectY:
					//対象　相手のフィールドで　コストX以上のモンスター
					//選択　相手のモンスター　Y
					GetUnitListByCost(oppoFieldInfo.UnitList, tarUnitList, tarParams[0], Op.GrEq);
					GetUnitListByCategory(tarUnitList, tarUnitList, CardCategory.Monster, Op.Equal ,isAlive: true);
					GetUnitInfoList(tarUnitList, tarUnitList);
					selectNum = GetSelectNum(tarUnitList, tarParams[1]);
					if (tarUnitList.Count == 0 || tarUnitList.Count < tarParams[1])
					{
						nextCondition = false;
					}
					break;
				// When tarParams[1] is 1, the exclusion cards are replaced by a random table of
				// tarParams[0] entries before counting; otherwise the whole zone is offered.
				// tarParams[0] is also the minimum count.
				case Ability_Target.ChoiceMyExclusionX:
					//対象　自分の除外領域　X枚
					// 選択　自分の除外　X
					// ふすま破りの術
					GetCardInfoList(selfPlayer, Ability_TargetType.Exclusion, tarCardList, true, true);
					if(tarParams[1] == 1)
                    {
						ReplaceIdList(tarCardList, CreateRandomTable(CreateIndexTable(tarCardList), tarParams[0], dchk: true), tarCardList);
					}
					selectNum = GetSelectNum(tarCardList, tarParams[0]);
					if (tarCardList.Count == 0 || tarCardList.Count < tarParams[0])
					{
						nextCondition = false;
					}
					break;
				// Cost bound tarParams[0] with Op.LeEq and element tarParams[1] with Op.Equal,
				// then the Monster and EvoMonster category calls, then a one-entry random table;
				// selectNum is derived from the resulting list.
				case Ability_Target.RandomChoiceMyTrash_CostXorUnderYElement:
					//ランダム　山札のシャッフルをしてから　捨て場　コストがX下の、かつ　Yの属性か属性がない
					//選択　山札　
					GetCardInfoList(selfPlayer, Ability_TargetType.Trash, tarCardList, true, true);
					GetCardInfoListByCost(tarCardList, tarCardList, tarParams[0], Op.LeEq);
					GetCardInfoListByElem(tarCardList, tarCardList, (CardColor)tarParams[1], Op.Equal);
					GetCardInfoListByCategory(tarCardList, tarCardList, CardCategory.Monster, Op.Equal);
					GetCardInfoListByCategory(tarCardList, tarCardList, CardCategory.EvoMonster, Op.Not);
					ReplaceIdList(tarCardList, CreateRandomTable(CreateIndexTable(tarCardList), 1, dchk: true), tarCardList);
					selectNum = GetSelectNum(tarCardList);
					if (tarCardList.Count == 0)
					{
						nextCondition = false;
					}
					break;
				// GetCardInfoListByHandle is given triggerInfo.CardHandle with Op.Equal over the
				// self trash, so whether the case succeeds depends on that handle's card being
				// found there.
				case Ability_Target.TargetCard:
					//対象カード
                    // 自分の捨て札っぽい
                    GetCardInfoList(selfPlayer, Ability_TargetType.Trash, tarCardList, true, true);
                    GetCardInfoListByHandle(tarCardList, tarCardList, triggerInfo.CardHandle, Op.Equal);
                    selectNum = GetSelectNum(tarCardList);
					if (tarCardList.Count == 0)
					{
						nextCondition = false;
					}
					break;
				// tarParams[0] is resolved through GetPlayerInfoFromId, and that player becomes
				// tarPlayer and the owner of the reserve read here; tarParams[1] is both count and
				// minimum.
				case Ability_Target.ChoiceXPlayerReserveY:
					//対象プレイヤー　以下のプレイヤー　選択　Y
					//0：自分	1:相手	2：自分と相手
					tarPlayer = GetPlayerInfoFromId(tarParams[0]);
					GetCardInfoList(tarPlayer, Ability_TargetType.Reserve, tarCardList, true, true);
					selectNum = GetSelectNum(tarCardList, tarParams[1]);
					if (tarCardList.Count == 0 || tarCardList.Count < tarParams[1])
					{
						nextCondition = false;
					}
					break;
				// Opponent-trash version of RandomChoiceMyTrash_CostXYAndZRace, without the
				// EvoMonster category call.
				case Ability_Target.RandomChoiceRivalTrash_CostXYAndZRace:
					//ランダム　相手の捨て札　コストがX下で　かつ種族がY 山札をシャッフルしてから
					//選択　自分の山札

					GetCardInfoList(oppoPlayer, Ability_TargetType.Trash, tarCardList, true, true);
					GetCardInfoListByCost(tarCardList, tarCardList, tarParams[0], (Op)tarParams[1]);
					GetCardInfoListByRace(tarCardList, tarCardList, (CardRace)tarParams[2], Op.Equal);
					GetCardInfoListByCategory(tarCardList, tarCardList, CardCategory.Monster, Op.Equal);
					ReplaceIdList(tarCardList, CreateRandomTable(CreateIndexTable(tarCardList), 1, dchk: true), tarCardList);
					selectNum = 1;
					if (tarCardList.Count == 0)
					{
						nextCondition = false;
					}
					break;
				// The hand of the player from GetPlayerInfoFromId(tarParams[0]) is filtered by
				// category tarParams[1] cast to CardCategory, then randomised with tarParams[2]
				// entries. tarParams[2] is also the count and minimum, so with {0, category, 2}
				// and only one matching card the case fails.
				case Ability_Target.XPlayerHandYCategory_RandomZ:
					//対象　以下のプレイヤーの手札　Yで　ランダム　Z
					//0：自分	1：相手	2：自分と相手
					GetCardInfoList(GetPlayerInfoFromId(tarParams[0]), Ability_TargetType.Hand, tarCardList, true, true);
					GetCardInfoListByCategory(tarCardList, tarCardList, (CardCategory)tarParams[1], Op.Equal);
					ReplaceIdList(tarCardList, CreateRandomTable(CreateIndexTable(tarCardList), tarParams[2], dchk: true), tarCardList);

					selectNum = GetSelectNum(tarCardList, tarParams[2]);
					if (tarCardList.Count == 0 || tarCardList.Count < tarParams[2])
					{
						nextCondition = false;
					}
					break;
				// Deck cards are copied in list order, up to tarParams[1] of them. The counter is
				// tested after each add, so at least one card is copied whenever the deck list is
				// non-empty: tarParams[1] 3 takes three cards and 0 takes one. tarParams[2] is
				// both count and minimum.
				case Ability_Target.ChoiceXPlayerDeckTopY_SelectZ:
					//**** 対象　以下のプレイヤー　山札の上から　Y　　　選択　Z
					//0：自分	1：相手	2：自分と相手
					List<ServerCardInfo> tarCardList2 = new List<ServerCardInfo>();
					GetCardInfoList(GetPlayerInfoFromId(tarParams[0]), Ability_TargetType.Deck, tarCardList2, false, false);
					int cntParam = tarParams[1];
					foreach (ServerCardInfo card in tarCardList2)
					{
						tarCardList.Add(card);
						cntParam--;
						if (cntParam <= 0)
						{
							break;
						}
					}

					selectNum = GetSelectNum(tarCardList, tarParams[2]);
					if (tarCardList.Count == 0 || tarCardList.Count < tarParams[2])
					{
						nextCondition = false;
					}
					break;
				case Ability_Target.RandomChoiceYPlayerMonster_NumOfMyFieldXRace:
					//選択　ランダム　Z　以下のプレイヤーのモンスターの体数の数選択
					//0：自分	1：相手		０：自分の場のみ　1：相手の場のみ	
					GetUnitListByRace(selfFieldInfo.UnitList, tarUnitList, (CardRace)tarParams[0], Op.Equal);
					// The count of self's race-X units is taken, then the list is emptied for the
					// units of the chosen field. That count becomes both the random pick count and
					// selectNum.
					int selectNum2 = tarUnitList.Count;
					tarUnitList.Clear();
					// tarParams[1] picks the field to draw from, 0 self or 1 opponent; any other
					// value leaves the list empty and fails the case. With two race-X units at
					// home and tarParams[1] 1, the random table asks for two opposing monsters and
					// selectNum is 2.
					if (tarParams[1] == 0)
					{
						GetUnitInfoList(selfFieldInfo.UnitList, tarUnitList);
					}
					else if (tarParams[1] == 1)
					{
						GetUnitInfoList(oppoFieldInfo.UnitList, tarUnitList);
					}
					GetUnitListByCategory(tarUnitList, tarUnitList, CardCategory.Monster, Op.Equal ,isAlive : true);
					ReplaceIdList(tarUnitList, CreateRandomTable(CreateIndexTable(tarUnitList), selectNum2, dchk: true), tarUnitList);

					selectNum = selectNum2;
					if (tarUnitList.Count == 0)
					{
						nextCondition = false;
					}
					break;
								
				// The chosen field's units go through a cost test with bound tarParams[1] and
				// operator tarParams[2] cast to Op, then the category call; tarParams[3] is both
				// count and minimum. tarPlayer and tarPlayer2 are not changed in this case.
				case Ability_Target.ChoiceXFieldMonsterA_YCostZ:
					//対象　以下のカードから　Y　及びコストがZを基準とした条件
					//0：自分の場	1：相手の場	2：自分と相手の場
					if (tarParams[0] == 0)
					{
						GetUnitInfoList(selfFieldInfo.UnitList, tarUnitList);
					}
					else if (tarParams[0] == 1)
					{
						GetUnitInfoList(oppoFieldInfo.UnitList, tarUnitList);
					}
					else if (tarParams[0] == 2)
					{
						GetUnitInfoList(selfFieldInfo.UnitList, tarUnitList);
						GetUnitInfoList(oppoFieldInfo.UnitList, tarUnitList);
					}
					GetUnitListByCost(tarUnitList, tarUnitList, tarParams[1], (Op)tarParams[2]);
					GetUnitListByCategory(tarUnitList, tarUnitList, CardCategory.Monster, Op.Equal, isAlive: true);
					selectNum = GetSelectNum(tarUnitList, tarParams[3]);
					if (tarUnitList.Count == 0 || tarUnitList.Count < tarParams[3])
					{
						nextCondition = false;
					}
					break;
				// Two GetUnitListBySpEffect calls run one after the other on the same list, with
				// labels tarParams[1] and tarParams[2] and true for both; selectNum is taken from
				// the list.
				case Ability_Target.XField_YZStatusMonster:
					//対象　以下のカードから　Y　及び　Z及びモンスター
					//0：自分の場	1：相手の場	2：自分と相手の場
					if (tarParams[0] == 0)
					{
						GetUnitInfoList(selfFieldInfo.UnitList, tarUnitList);
					}
					else if (tarParams[0] == 1)
					{
						GetUnitInfoList(oppoFieldInfo.UnitList, tarUnitList);
					}
					else if (tarParams[0] == 2)
					{
						GetUnitInfoList(selfFieldInfo.UnitList, tarUnitList);
						GetUnitInfoList(oppoFieldInfo.UnitList, tarUnitList);
					}
					GetUnitListByCategory(tarUnitList, tarUnitList, CardCategory.Monster, Op.Equal, isAlive: true);
					GetUnitListBySpEffect(tarUnitList, tarUnitList, (ServerUnitLabelDefine.SpEffectLabel)tarParams[1], true);
					GetUnitListBySpEffect(tarUnitList, tarUnitList, (ServerUnitLabelDefine.SpEffectLabel)tarParams[2], true);
					
					selectNum = GetSelectNum(tarUnitList);
					if (tarUnitList.Count == 0 )
					{
						nextCondition = false;
					}
					break;

				case Ability_Target.RandomChoiceMyTrash_XElement_YRace_ZCostA_FromRestOfField:
					//ランダム　捨て場を　Xの属性でYの種族でZのコスト形成数値Aだった場合は　選択
					//選択　あなたのフィールドの左端から数えて　5体になるまで自分のモンスター
					List<ServerUnitInfo> unitList2 = new List<ServerUnitInfo>();
					GetUnitInfoList(selfFieldInfo.UnitList, unitList2);
					// selectNum3 is the room left up to five self units: with three units it is 2,
					// so the random table asks for two trash cards and selectNum is 2. With five
					// or more units it is zero or negative.
					int selectNum3 = 5 - unitList2.Count;
					GetCardInfoList(selfPlayer, Ability_TargetType.Trash, tarCardList, true, true);


					// The trash filters read element tarParams[0], race tarParams[1], and cost
					// tarParams[2] under operator tarParams[3], with Monster kept through Op.Equal
					// and EvoMonster given Op.Not.
					GetCardInfoListByElem(tarCardList, tarCardList, (CardColor)tarParams[0], Op.Equal);
					GetCardInfoListByRace(tarCardList, tarCardList, (CardRace)tarParams[1], Op.Equal);
					GetCardInfoListByCategory(tarCardList, tarCardList, CardCategory.Monster, Op.Equal);
					GetCardInfoListByCategory(tarCardList, tarCardList, CardCategory.EvoMonster, Op.Not);
					GetCardInfoListByCost(tarCardList, tarCardList, tarParams[2], (Op)tarParams[3]);

					ReplaceIdList(tarCardList, CreateRandomTable(CreateIndexTable(tarCardList), selectNum3, dchk: true), tarCardList);
					selectNum = selectNum3;
					if (tarCardList.Count == 0)
					{
						nextCondition = false;
					}
					break;

				// Same trash filters as the case above, but the random count and the GetSelectNum
				// argument come from tarParams[4] instead of the free field space.
				case Ability_Target.RandomChoiceMyTrashB_XElement_YRace_ZCostA:
					//ランダム　捨て場を　Xの属性が　Yの種族　コスト　Zの場合はA枚選択
					GetCardInfoList(selfPlayer, Ability_TargetType.Trash, tarCardList, true, true);
					GetCardInfoListByElem(tarCardList, tarCardList, (CardColor)tarParams[0], Op.Equal);
					GetCardInfoListByRace(tarCardList, tarCardList, (CardRace)tarParams[1], Op.Equal);
					GetCardInfoListByCategory(tarCardList, tarCardList, CardCategory.Monster, Op.Equal);
					GetCardInfoListByCategory(tarCardList, tarCardList, CardCategory.EvoMonster, Op.Not);
					GetCardInfoListByCost(tarCardList, tarCardList, tarParams[2], (Op)tarParams[3]);

					ReplaceIdList(tarCardList, CreateRandomTable(CreateIndexTable(tarCardList), tarParams[4], dchk: true), tarCardList);
					selectNum = GetSelectNum(tarCardList, tarParams[4]);
					if (tarCardList.Count == 0)
					{
						nextCondition = false;
					}
					break;
				// The zone owner is opposite to tarPlayer for the single-player selectors.
				// Selector 0 makes tarPlayer the caller but reads the opponent's trash, and 1
				// makes tarPlayer the opponent but reads the caller's trash. Selector 2 reads both
				// trashes, caller first, with tarPlayer2 set. tarParams[2] goes to GetSelectNum,
				// and only an empty list fails.
				case Ability_Target.XPlayerChoiceYPlayerTrashZ:
					//選択　対象　以下のプレイヤー	Y　の捨て札　Z
					//0：自分	1：相手	2：自分と相手
					if (tarParams[0] == 0)
					{
						tarPlayer = selfPlayer;
						GetCardInfoList(oppoPlayer, Ability_TargetType.Trash, tarCardList, true, true);
					}
					else if (tarParams[0] == 1)
					{
						tarPlayer = oppoPlayer;
						GetCardInfoList(selfPlayer, Ability_TargetType.Trash, tarCardList, true, true);
					}
					else if (tarParams[0] == 2)
					{
						tarPlayer = selfPlayer;
						tarPlayer2 = oppoPlayer;
						GetCardInfoList(selfPlayer, Ability_TargetType.Trash, tarCardList, true, true);
						GetCardInfoList(oppoPlayer, Ability_TargetType.Trash, tarCardList, false, true);
					}
					selectNum = GetSelectNum(tarCardList, tarParams[2]);
					if (tarCardList.Count == 0)
					{
						nextCondition = false;
					}
					break;
				// Here the trash read belongs to tarPlayer (0 self, 1 opponent, 2 both), and
				// tarParams[1] is both the random table size and the GetSelectNum argument.
				case Ability_Target.RandomChoiceXPlayerTrashY:
					//対象　以下のプレイヤーの捨て札　Y　　対象プレイヤー　Yの捨て札　ランダム　Yの山札をシャッフルしたのち
					//0：自分	1：相手	2：自分と相手
					if (tarParams[0] == 0)
					{
						tarPlayer = selfPlayer;
						GetCardInfoList(tarPlayer, Ability_TargetType.Trash, tarCardList, true, true);
					}
					else if (tarParams[0] == 1)
					{
						tarPlayer = oppoPlayer;
						GetCardInfoList(tarPlayer, Ability_TargetType.Trash, tarCardList, true, true);
					}
					else if (tarParams[0] == 2)
					{
						tarPlayer = selfPlayer;
						tarPlayer2 = oppoPlayer;
						GetCardInfoList(tarPlayer, Ability_TargetType.Trash, tarCardList, true, true);
						GetCardInfoList(tarPlayer2, Ability_TargetType.Trash, tarCardList, false, true);
					}
					ReplaceIdList(tarCardList, CreateRandomTable(CreateIndexTable(tarCardList), tarParams[1], dchk: true), tarCardList);
					selectNum = GetSelectNum(tarCardList, tarParams[1]);
					if (tarCardList.Count == 0)
					{
						nextCondition = false;
					}
					break;
				// Hand version of XPlayerChoiceYPlayerTrashZ with the same crossing: selectors 0
				// and 1 read the hand of the player not named by tarPlayer.
				case Ability_Target.XPlayerChoiceYPlayerHandZ:
					//対象　以下のプレイヤー	Y　の手札　Z
					//0：自分	1：相手	2：自分と相手
					if (tarParams[0] == 0)
					{
						tarPlayer = selfPlayer;
						GetCardInfoList(oppoPlayer, Ability_TargetType.Hand, tarCardList, true, true);
					}
					else if (tarParams[0] == 1)
					{
						tarPlayer = oppoPlayer;
						GetCardInfoList(selfPlayer, Ability_TargetType.Hand, tarCardList, true, true);
					}
					else if (tarParams[0] == 2)
					{
						tarPlayer = selfPlayer;
						tarPlayer2 = oppoPlayer;
						GetCardInfoList(selfPlayer, Ability_TargetType.Hand, tarCardList, true, true);
						GetCardInfoList(oppoPlayer, Ability_TargetType.Hand, tarCardList, false, true);
					}
					selectNum = GetSelectNum(tarCardList, tarParams[2]);
					if (tarCardList.Count == 0)
					{
						nextCondition = false;
					}
					break;
				// Field version of the same crossing for selectors 0 and 1; the gathered units
				// then go through the Monster and isAlive call, and tarParams[2] goes to
				// GetSelectNum.
				case Ability_Target.XPlayerChoiceYPlayerFieldMonsterZ:
					//対象　以下のプレイヤー	Y　のフィールドの
					//0：自分	1：相手	2：自分と相手
					if (tarParams[0] == 0)
					{
						tarPlayer = selfPlayer;
						GetUnitInfoList(oppoFieldInfo.UnitList, tarUnitList);
					}
					else if (tarParams[0] == 1)
					{
						tarPlayer = oppoPlayer;
						GetUnitInfoList(selfFieldInfo.UnitList, tarUnitList);
					}
					else if (tarParams[0] == 2)
					{
						tarPlayer = selfPlayer;
						tarPlayer2 = oppoPlayer;
						GetUnitInfoList(selfFieldInfo.UnitList, tarUnitList);
						GetUnitInfoList(oppoFieldInfo.UnitList, tarUnitList);
					}
					GetUnitListByCategory(tarUnitList, tarUnitList, CardCategory.Monster, Op.Equal, isAlive: true);
					selectNum = GetSelectNum(tarUnitList, tarParams[2]);
					if (tarUnitList.Count == 0)
					{
						nextCondition = false;
					}
					break;
				// Deck candidates are first gathered into a separate list, so that tarCardList
				// receives only what the index call below copies.
				case Ability_Target.RandomChoiceSameTriggerCardY_FromXPlayerDeck:
					//対象カード　発動元モンスターカード
					//0：自分	1：相手	2：自分と相手
					List<ServerCardInfo> tarCardListForRndAbility = new List<ServerCardInfo>();
					if (tarParams[0] == 0)
					{
						tarPlayer = selfPlayer;
						GetCardInfoList(tarPlayer, Ability_TargetType.Deck, tarCardListForRndAbility, true, true);
					}
					else if (tarParams[0] == 1)
					{
						tarPlayer = oppoPlayer;
						GetCardInfoList(tarPlayer, Ability_TargetType.Deck, tarCardListForRndAbility, true, true);
					}
					else if (tarParams[0] == 2)
					{
						tarPlayer = selfPlayer;
						tarPlayer2 = oppoPlayer;
						GetCardInfoList(tarPlayer, Ability_TargetType.Deck, tarCardListForRndAbility, true, true);
						GetCardInfoList(tarPlayer2, Ability_TargetType.Deck, tarCardListForRndAbility, false, true);
					}
					// The trigger unit is looked up on the field of the player that GetTurnPlayer
					// returns for triggerInfo.Player; if it is not found, the case ends through
					// break with nextCondition false.
					ServerUnitInfo unitInfo = BattleServer.Instance.BattleInfo.GetTurnPlayer(triggerInfo.Player).FieldInfo.GetUnit(triggerInfo.CardHandle);
					if (unitInfo == null)
					{
						nextCondition = false;
						break;
					}

					// GetCardInfoListByIndex copies from the gathered deck list into tarCardList,
					// given the trigger unit's CardInfo.Index with Op.Equal; tarParams[2] then
					// goes to GetSelectNum.
					GetCardInfoListByIndex(tarCardListForRndAbility, tarCardList, unitInfo.CardInfo.Index, Op.Equal);

					selectNum = GetSelectNum(tarCardList, tarParams[2]);
					if (tarCardList.Count == 0)
					{
						nextCondition = false;
					}
					break;

				// Same filters and random count as RandomChoiceMyTrashB_XElement_YRace_ZCostA.
				case Ability_Target.RandomChoiceMyTrashB_XElement_YRace_ZCostA_AbilitySummon:
					//ランダム　捨て場を　Xの属性が　Yの種族　コスト　Zの場合はA枚選択→能力使う画面へ
					GetCardInfoList(selfPlayer, Ability_TargetType.Trash, tarCardList, true, true);
					GetCardInfoListByElem(tarCardList, tarCardList, (CardColor)tarParams[0], Op.Equal);
					GetCardInfoListByRace(tarCardList, tarCardList, (CardRace)tarParams[1], Op.Equal);
					GetCardInfoListByCategory(tarCardList, tarCardList, CardCategory.Monster, Op.Equal);
					GetCardInfoListByCategory(tarCardList, tarCardList, CardCategory.EvoMonster, Op.Not);
					GetCardInfoListByCost(tarCardList, tarCardList, tarParams[2], (Op)tarParams[3]);

					ReplaceIdList(tarCardList, CreateRandomTable(CreateIndexTable(tarCardList), tarParams[4], dchk: true), tarCardList);
					selectNum = GetSelectNum(tarCardList, tarParams[4]);
					if (tarCardList.Count == 0)
					{
						nextCondition = false;
					}
					break;
				// Deck version of the trash case above, with element tarParams[0], race
				// tarParams[1], cost tarParams[2] under operator tarParams[3], and tarParams[4] as
				// the random count.
				case Ability_Target.RandomChoiceMyDeck_XElement_YRace_ZCostA:
					//ランダム　山札を　Xの属性が　Yの種族　コスト　Zの場合はA枚選択
					GetCardInfoList(selfPlayer, Ability_TargetType.Deck, tarCardList, true, true);
					GetCardInfoListByElem(tarCardList, tarCardList, (CardColor)tarParams[0], Op.Equal);
					GetCardInfoListByRace(tarCardList, tarCardList, (CardRace)tarParams[1], Op.Equal);
					GetCardInfoListByCategory(tarCardList, tarCardList, CardCategory.Monster, Op.Equal);
					GetCardInfoListByCategory(tarCardList, tarCardList, CardCategory.EvoMonster, Op.Not);
					GetCardInfoListByCost(tarCardList, tarCardList, tarParams[2], (Op)tarParams[3]);

					ReplaceIdList(tarCardList, CreateRandomTable(CreateIndexTable(tarCardList), tarParams[4], dchk: true), tarCardList);
					selectNum = GetSelectNum(tarCardList, tarParams[4]);
					if (tarCardList.Count == 0)
					{
						nextCondition = false;
					}
					break;
				// Deck filtered by race tarParams[0], Monster category, and cost tarParams[1]
				// under operator tarParams[2]; a random table of tarParams[3] entries follows, and
				// tarParams[3] also goes to GetSelectNum. No EvoMonster call is made here.
				case Ability_Target.ChoiceMyDeck_XRace_YZCost_ASelect:
					//対象　山札を　Xの種族が　YZコスト　Aの場合　選択
					GetCardInfoList(selfPlayer, Ability_TargetType.Deck, tarCardList, true, true);
					GetCardInfoListByRace(tarCardList, tarCardList, (CardRace)tarParams[0], Op.Equal);
					GetCardInfoListByCategory(tarCardList, tarCardList, CardCategory.Monster, Op.Equal);
					GetCardInfoListByCost(tarCardList, tarCardList, tarParams[1], (Op)tarParams[2]);

					ReplaceIdList(tarCardList, CreateRandomTable(CreateIndexTable(tarCardList), tarParams[3], dchk: true), tarCardList);
					selectNum = GetSelectNum(tarCardList, tarParams[3]);
					if (tarCardList.Count == 0)
					{
						nextCondition = false;
					}
					break;
				// Trash of the selected player or of both players, then category tarParams[1] cast
				// to CardCategory; tarParams[2] goes to GetSelectNum.
				case Ability_Target.ChoiceXPlayerTrash_YCategory_ZCount:
					//対象　以下のプレイヤー	Y　の捨て札　Z枚
					//0：自分	1：相手	2：自分と相手
					if (tarParams[0] == 0)
					{
						tarPlayer = selfPlayer;
						GetCardInfoList(tarPlayer, Ability_TargetType.Trash, tarCardList, true, true);
					}
					else if (tarParams[0] == 1)
					{
						tarPlayer = oppoPlayer;
						GetCardInfoList(tarPlayer, Ability_TargetType.Trash, tarCardList, true, true);
					}
					else if (tarParams[0] == 2)
					{
						tarPlayer = selfPlayer;
						tarPlayer2 = oppoPlayer;
						GetCardInfoList(tarPlayer, Ability_TargetType.Trash, tarCardList, true, true);
						GetCardInfoList(tarPlayer2, Ability_TargetType.Trash, tarCardList, false, true);
					}
					GetCardInfoListByCategory(tarCardList, tarCardList, (CardCategory)tarParams[1], Op.Equal);

					selectNum = GetSelectNum(tarCardList, tarParams[2]);
					if (tarCardList.Count == 0)
					{
						nextCondition = false;
					}
					break;			
				// Only the selected field's units are gathered, with no category, alive or other
				// filter; the case fails only when nothing was gathered, and it leaves selectNum
				// at zero.
				case Ability_Target.ChoiceXFieldMonster_YSelect_Mismatch:
					//対象　以下のプレイヤーのフィールドに　Y　のモンスター以外が自分のフィールドに存在しない場合
					//0：自分	1：相手	2：自分と相手
					if (tarParams[0] == 0)
					{
						tarPlayer = selfPlayer;
						GetUnitInfoList(selfFieldInfo.UnitList, tarUnitList);
					}
					else if (tarParams[0] == 1)
					{
						tarPlayer = oppoPlayer;
						GetUnitInfoList(oppoFieldInfo.UnitList, tarUnitList);
					}
					else if (tarParams[0] == 2)
					{
						tarPlayer = selfPlayer;
						tarPlayer2 = oppoPlayer;
						GetUnitInfoList(selfFieldInfo.UnitList, tarUnitList);
						GetUnitInfoList(oppoFieldInfo.UnitList, tarUnitList);
					}
					if (tarUnitList.Count == 0)
					{
						nextCondition = false;
					}
					break;
				// Hands of the selected players are merged, filtered by race tarParams[1], then
				// randomised with tarParams[2], which is also the GetSelectNum argument.
				case Ability_Target.RandomChoiceXPlayerHand_YRace_ZSelect:
					//対象　ランダム　以下のプレイヤーの手札　Yでシャッフルをしてから　Zの数選択
					//0：自分	1：相手	2：自分と相手
					if (tarParams[0] == 0)
					{
						tarPlayer = selfPlayer;
						GetCardInfoList(tarPlayer, Ability_TargetType.Hand, tarCardList, true, true);
					}
					else if (tarParams[0] == 1)
					{
						tarPlayer = oppoPlayer;
						GetCardInfoList(tarPlayer, Ability_TargetType.Hand, tarCardList, true, true);
					}
					else if (tarParams[0] == 2)
					{
						tarPlayer = selfPlayer;
						tarPlayer2 = oppoPlayer;
						GetCardInfoList(tarPlayer, Ability_TargetType.Hand, tarCardList, true, true);
						GetCardInfoList(tarPlayer2, Ability_TargetType.Hand, tarCardList, false, true);
					}
					GetCardInfoListByRace(tarCardList, tarCardList, (CardRace)tarParams[1], Op.Equal);
					ReplaceIdList(tarCardList, CreateRandomTable(CreateIndexTable(tarCardList), tarParams[2], dchk: true), tarCardList);
					selectNum = GetSelectNum(tarCardList, tarParams[2]);
					if (tarCardList.Count == 0)
					{
						nextCondition = false;
					}
					break;
				// No filter is applied: the selected deck or decks are randomised with
				// tarParams[1] entries, which is also the GetSelectNum argument.
				case Ability_Target.RandomChoiceXPlayerDeck_YSelect:
					//対象　ランダム　以下のプレイヤーの山札でシャッフルをしてから　Yの数選択
					//0：自分	1：相手	2：自分と相手
					if (tarParams[0] == 0)
					{
						tarPlayer = selfPlayer;
						GetCardInfoList(tarPlayer, Ability_TargetType.Deck, tarCardList, true, true);
					}
					else if (tarParams[0] == 1)
					{
						tarPlayer = oppoPlayer;
						GetCardInfoList(tarPlayer, Ability_TargetType.Deck, tarCardList, true, true);
					}
					else if (tarParams[0] == 2)
					{
						tarPlayer = selfPlayer;
						tarPlayer2 = oppoPlayer;
						GetCardInfoList(tarPlayer, Ability_TargetType.Deck, tarCardList, true, true);
						GetCardInfoList(tarPlayer2, Ability_TargetType.Deck, tarCardList, false, true);
					}

					ReplaceIdList(tarCardList, CreateRandomTable(CreateIndexTable(tarCardList), tarParams[1], dchk: true), tarCardList);
					selectNum = GetSelectNum(tarCardList, tarParams[1]);
					if (tarCardList.Count == 0)
					{
						nextCondition = false;
					}
					break;
				// The cost range comes from two calls on the same list, GrEq with tarParams[2] and
				// then LeEq with tarParams[3]. With {elem, race, 2, 4, 1} the bounds 2 and 4 are
				// applied in turn before a one-entry random table.
				case Ability_Target.RandomChoiceMyDeck_XElement_YRace_CostZOverAUnder:
					//対策　ランダム　自分の山札をコストZがA以上B以下Xの属性Yの種族
					//選択　山札　
					GetCardInfoList(selfPlayer, Ability_TargetType.Deck, tarCardList, true, true);
					GetCardInfoListByElem(tarCardList, tarCardList, (CardColor)tarParams[0], Op.Equal);
					GetCardInfoListByRace(tarCardList, tarCardList, (CardRace)tarParams[1], Op.Equal);
					GetCardInfoListByCategory(tarCardList, tarCardList, CardCategory.Monster, Op.Equal);
					GetCardInfoListByCategory(tarCardList, tarCardList, CardCategory.EvoMonster, Op.Not);
					GetCardInfoListByCost(tarCardList, tarCardList, tarParams[2], Op.GrEq);
					GetCardInfoListByCost(tarCardList, tarCardList, tarParams[3], Op.LeEq);
					ReplaceIdList(tarCardList, CreateRandomTable(CreateIndexTable(tarCardList), tarParams[4], dchk: true), tarCardList);
					selectNum = GetSelectNum(tarCardList, tarParams[4]);
					if (tarCardList.Count == 0)
					{
						nextCondition = false;
					}
					break;
				// This case makes a single cost call with tarParams[2] and operator tarParams[3],
				// like RandomChoiceMyTrashB_XElement_YRace_ZCostA, but on the self deck.
				case Ability_Target.RandomChoiceMyDeck_XElement_YRace_CostZOveraUnder_AbilitySummon:
					//対策　ランダム　自分の山札をコストZがA以上B以下Xの属性Yの種族からA枚選択　→能力使う
					//選択　山札　
					GetCardInfoList(selfPlayer, Ability_TargetType.Deck, tarCardList, true, true);
					GetCardInfoListByElem(tarCardList, tarCardList, (CardColor)tarParams[0], Op.Equal);
					GetCardInfoListByRace(tarCardList, tarCardList, (CardRace)tarParams[1], Op.Equal);
					GetCardInfoListByCategory(tarCardList, tarCardList, CardCategory.Monster, Op.Equal);
					GetCardInfoListByCategory(tarCardList, tarCardList, CardCategory.EvoMonster, Op.Not);
					GetCardInfoListByCost(tarCardList, tarCardList, tarParams[2], (Op)tarParams[3]);
					ReplaceIdList(tarCardList, CreateRandomTable(CreateIndexTable(tarCardList), tarParams[4], dchk: true), tarCardList);
					selectNum = GetSelectNum(tarCardList, tarParams[4]);
					if (tarCardList.Count == 0)
					{
						nextCondition = false;
					}
					break;
				// The random table is built with dchk false here. From this case to the end of the
				// switch, no case clears nextCondition, so an empty list is rejected only by the
				// unit-UI check after the switch, when that check applies.
				case Ability_Target.RivalField_RandomXOverlap:
					//ランダム　相手フィールドでXのモンスターカード	
					GetUnitListByCategory(oppoFieldInfo.UnitList, tarUnitList, CardCategory.Monster, Op.Equal, isAlive: true);
					ReplaceIdList(tarUnitList, CreateRandomTable(CreateIndexTable(tarUnitList), tarParams[0],dchk: false), tarUnitList);
					selectNum = GetSelectNum(tarUnitList);
					break;
				// Active opposing monsters go into the list, and selectNum is taken from the list;
				// tarPlayer stays selfPlayer.
				case Ability_Target.RivalField_ActiveMonster:
					//対象　相手の活性モンスター
					//対象　活性モンスター
					GetUnitListByActive(oppoFieldInfo.UnitList, tarUnitList, true, true);
					GetUnitListByCategory(tarUnitList, tarUnitList, CardCategory.Monster, Op.Equal, isAlive: true);
					selectNum = GetSelectNum(tarUnitList);
					break;
				// Active opposing monsters are randomised with tarParams[0] entries and dchk true;
				// tarPlayer stays selfPlayer.
				case Ability_Target.RivalField_ActiveMonster_RandomX:
					//対象　　ランダム　相手フィールドでX体の相手の活性化モンスター
					GetUnitListByActive(oppoFieldInfo.UnitList, tarUnitList, true, true);
					GetUnitListByCategory(tarUnitList, tarUnitList, CardCategory.Monster, Op.Equal, isAlive: true);
					ReplaceIdList(tarUnitList, CreateRandomTable(CreateIndexTable(tarUnitList), tarParams[0], dchk: true), tarUnitList);
					selectNum = GetSelectNum(tarUnitList);
					break;
				// BP bound tarParams[0] with Op.LeEq on the opposing field; selectNum is taken
				// from the list.
				case Ability_Target.RivalMonster_BpXorUnder:
					//選択　Bパワー　X以下の相手のモンスター
					GetUnitListByBP(oppoFieldInfo.UnitList, tarUnitList, tarParams[0], Op.LeEq);
					GetUnitListByCategory(tarUnitList, tarUnitList, CardCategory.Monster, Op.Equal, isAlive: true);
					selectNum = GetSelectNum(tarUnitList);
					break;
				case Ability_Target.RivalField_LevelXorUnder:
					//対象　Xレベル以下の相手フィールドでのモンスター
					GetUnitListByLevel(oppoFieldInfo.UnitList, tarUnitList, tarParams[0], Op.LeEq);
					GetUnitListByCategory(tarUnitList, tarUnitList, CardCategory.Monster, Op.Equal, isAlive: true);
					selectNum = GetSelectNum(tarUnitList);
					break;
				// Cost bound tarParams[0] with Op.GrEq, then the active call with true, then the
				// category call, as in ChoiceRivalActiveMonster_CostXorMore but with selectNum
				// taken from the list. The next case uses Op.LeEq.
				case Ability_Target.RivalActiveMonster_CostXorMore:
					//対象　相手活性モンスターで　コスト　X以上
					GetUnitListByCost(oppoFieldInfo.UnitList, tarUnitList, tarParams[0], Op.GrEq);
					GetUnitListByActive(tarUnitList, tarUnitList, true, true);
					GetUnitListByCategory(tarUnitList, tarUnitList, CardCategory.Monster, Op.Equal, isAlive: true);
					selectNum = GetSelectNum(tarUnitList);
					break;
				case Ability_Target.RivalActiveMonster_CostXorUnder:
					//対象　以下の条件の相手のモンスターカード　コストがX 以下の物
					GetUnitListByCost(oppoFieldInfo.UnitList, tarUnitList, tarParams[0], Op.LeEq);
					GetUnitListByActive(tarUnitList, tarUnitList, true, true);
					GetUnitListByCategory(tarUnitList, tarUnitList, CardCategory.Monster, Op.Equal, isAlive: true);
					selectNum = GetSelectNum(tarUnitList);
					break;
				// tarPlayer is set to selfPlayer explicitly, and the self monsters are offered
				// with tarParams[0] as the GetSelectNum argument.
				case Ability_Target.ChoiceMyMonsterOrMyPlayerX:
					//対象プレイヤー　以下のプレイヤー	自分
					//対象　または自フィールドでX体の自分のモンスター　　						
					tarPlayer = selfPlayer;
					GetUnitListByCategory(selfFieldInfo.UnitList, tarUnitList, CardCategory.Monster, Op.Equal, isAlive: true);
					selectNum = GetSelectNum(tarUnitList, tarParams[0]);
					break;
				// The whole self hand is offered, with tarParams[0] as the GetSelectNum argument
				// and no minimum.
				case Ability_Target.ChoiceMyHandUpToX:
					//選択　自分の手札　X 枚まで
					GetCardInfoList(selfPlayer, Ability_TargetType.Hand, tarCardList, true, true);
					selectNum = GetSelectNum(tarCardList, tarParams[0]);
					break;
				case Ability_Target.ChoiceMyHandLikeNum:
					//選択　自分の手札　同じ数
					GetCardInfoList(selfPlayer, Ability_TargetType.Hand, tarCardList, true, true);
					// selectNum is the full hand size, so with five cards in hand the selection,
					// and through the fallback below selectMax, are both 5.
					selectNum = tarCardList.Count;
					break;
				// BP tarParams[0] with Op.Equal on the self field, and tarParams[1] to
				// GetSelectNum; the next case does the same over both fields.
				case Ability_Target.ChoiceMyField_BpXSelectY:
					//対象　自分のモンスターカードでＢパワーがX　Y枚選択したのち
					GetUnitListByBP(selfFieldInfo.UnitList, tarUnitList, tarParams[0], Op.Equal);
					GetUnitListByCategory(tarUnitList, tarUnitList, CardCategory.Monster, Op.Equal, isAlive: true);
					selectNum = GetSelectNum(tarUnitList, tarParams[1]);
					break;
				case Ability_Target.ChoiceField_BpXSelectY:
					//対象　選択　以下の全てのフィールドの中でBパワーがXのモンスター　Y
					GetUnitListByBP(selfFieldInfo.UnitList, tarUnitList, tarParams[0], Op.Equal);
					GetUnitListByBP(oppoFieldInfo.UnitList, tarUnitList, tarParams[0], Op.Equal);
					GetUnitListByCategory(tarUnitList, tarUnitList, CardCategory.Monster, Op.Equal, isAlive: true);
					selectNum = GetSelectNum(tarUnitList, tarParams[1]);
					break;
				// When tarParams[1] is 1, the trash monsters are randomised with dchk false before
				// counting; tarParams[0] feeds both the random table and GetSelectNum.
				case Ability_Target.ChoiceMyTrash_UnitX:
					//対象　自分の捨て札　モンスターカード　選択　
					GetCardInfoList(selfPlayer, Ability_TargetType.Trash, tarCardList, true, true);
					GetCardInfoListByCategory(tarCardList, tarCardList, CardCategory.Monster, Op.Equal);
					if (tarParams[1] == 1)
					{
						ReplaceIdList(tarCardList, CreateRandomTable(CreateIndexTable(tarCardList), tarParams[0], dchk: false), tarCardList);
					}
					selectNum = GetSelectNum(tarCardList, tarParams[0]);
					break;
				// GetUnitListByAttack is given false here and true in
				// ChoiceXField_SelectY_ActiveMonster_AttackMonsterOutside. Both cases then run the
				// Monster and isAlive call and pass tarParams[1] to GetSelectNum, and neither
				// changes tarPlayer.
				case Ability_Target.ChoiceXField_SelectY_AttackMonsterOutside:
					//選択　以下のフィールドから　Y　ただし、攻撃に参加しているモンスターを除く　　　
					if (tarParams[0] == 0)
					{
						GetUnitInfoList(selfFieldInfo.UnitList, tarUnitList);
					}
					else if (tarParams[0] == 1)
					{
						GetUnitInfoList(oppoFieldInfo.UnitList, tarUnitList);
					}
					else if (tarParams[0] == 2)
					{
						GetUnitInfoList(selfFieldInfo.UnitList, tarUnitList);
						GetUnitInfoList(oppoFieldInfo.UnitList, tarUnitList);
					}
					GetUnitListByAttack(tarUnitList, tarUnitList, false);
					GetUnitListByCategory(tarUnitList, tarUnitList, CardCategory.Monster, Op.Equal, isAlive: true);
					selectNum = GetSelectNum(tarUnitList, tarParams[1]);
					break;
				// Level bound tarParams[0] with Op.GrEq, then the active call with false, then the
				// category call; tarParams[1] goes to GetSelectNum.
				case Ability_Target.ChoiceRivalField_LevelXMoreAndNonActiveMonsterSelectY:
					//対象　以下の条件の相手フィールドのモンスター　　Level　X以上　選択　　　Y　非活動モンスターから
					GetUnitListByLevel(oppoFieldInfo.UnitList, tarUnitList, tarParams[0], Op.GrEq);
					GetUnitListByActive(tarUnitList, tarUnitList, false, true);
					GetUnitListByCategory(tarUnitList, tarUnitList, CardCategory.Monster, Op.Equal, isAlive: true);
					selectNum = GetSelectNum(tarUnitList, tarParams[1]);
					break;
				case Ability_Target.ChoiceXField_SelectY_ActiveMonster_AttackMonsterOutside:
					//以下のフィールドから　Y　以下の状態を除く	
					if (tarParams[0] == 0)
					{
						GetUnitInfoList(selfFieldInfo.UnitList, tarUnitList);
					}
					else if (tarParams[0] == 1)
					{
						GetUnitInfoList(oppoFieldInfo.UnitList, tarUnitList);
					}
					else if (tarParams[0] == 2)
					{
						GetUnitInfoList(selfFieldInfo.UnitList, tarUnitList);
						GetUnitInfoList(oppoFieldInfo.UnitList, tarUnitList);
					}
					//活動中を除く
					GetUnitListByAttack(tarUnitList, tarUnitList,true);
					GetUnitListByCategory(tarUnitList, tarUnitList, CardCategory.Monster, Op.Equal, isAlive: true);
					selectNum = GetSelectNum(tarUnitList, tarParams[1]);
					break;			
				// GetCardInfoListByCardId is given the manager's m_CardId with Op.Equal over the
				// self reserve; selectNum is taken from the result.
				case Ability_Target.MySelfVerCard:
					//verカードを対象にする
					GetCardInfoList(selfPlayer, Ability_TargetType.Reserve, tarCardList, true, true);
					GetCardInfoListByCardId(tarCardList, tarCardList, m_CardId, Op.Equal);
					selectNum = GetSelectNum(tarCardList);
					break;
				// The number of self units of race tarParams[0] becomes selectNum, while the
				// candidates are every unit of the player from GetPlayerInfoFromId(tarParams[1]),
				// unfiltered. With two matching self units selectNum is 2 whatever the other field
				// holds.
				case Ability_Target.ChoiceYPlayerMonster_NumOfMyFieldXRace:
					List<ServerUnitInfo> unitList3 = new List<ServerUnitInfo>();
					GetUnitInfoList(selfFieldInfo.UnitList, unitList3);
					GetUnitListByRace(unitList3, unitList3, (CardRace)tarParams[0], Op.Equal);
					GetUnitInfoList(GetPlayerInfoFromId(tarParams[1]).FieldInfo.UnitList, tarUnitList);

					selectNum = unitList3.Count;
					break;
				// selectNum is fixed at 1 after the cost bound tarParams[0] with Op.LeEq and the
				// element tarParams[1] with Op.Equal.
				case Ability_Target.ChoiceMyTrash_CostXorUnderYElement:
					//選択　捨て場の中でコスト　X以下の　かつ　属性Yか属性が無いカード
					GetCardInfoList(selfPlayer, Ability_TargetType.Trash, tarCardList, true, true);
					GetCardInfoListByCost(tarCardList, tarCardList, tarParams[0], Op.LeEq);
					GetCardInfoListByElem(tarCardList, tarCardList, (CardColor)tarParams[1], Op.Equal);

					selectNum = 1;
					break;
				// Opponent trash is filtered by element tarParams[0], race tarParams[1], cost
				// tarParams[2] under operator tarParams[3], and Monster, then randomised with
				// tarParams[4] entries.
				case Ability_Target.RandomChoiceRivalTrashB_XElement_YRace_ZCostA:
					//ランダム　相手の捨て場から属性Xの　種族がY　コストZを基準にした低い物Aを1枚選択
					GetCardInfoList(oppoPlayer, Ability_TargetType.Trash, tarCardList, true, true);
					GetCardInfoListByElem(tarCardList, tarCardList, (CardColor)tarParams[0], Op.Equal);
					GetCardInfoListByRace(tarCardList, tarCardList, (CardRace)tarParams[1], Op.Equal);
					GetCardInfoListByCost(tarCardList, tarCardList, tarParams[2], (Op)tarParams[3]);
					GetCardInfoListByCategory(tarCardList, tarCardList, CardCategory.Monster, Op.Equal);
					ReplaceIdList(tarCardList, CreateRandomTable(CreateIndexTable(tarCardList), tarParams[4], dchk: true), tarCardList);
					selectNum = GetSelectNum(tarCardList, tarParams[4]);
					break;
				// The category call runs before the cost rule here, the reverse of
				// ChoiceXFieldMonsterA_YCostZ; both the random table and GetSelectNum use
				// tarParams[3].
				case Ability_Target.RandomChoiceXFieldMonsterA_YCostZ:
					//ランダム　以下のカードから　Y　及び　コストがZの基準の条件を満たしたモンスターカード　
					if (tarParams[0] == 0)
					{
						GetUnitInfoList(selfFieldInfo.UnitList, tarUnitList);
					}
					else if (tarParams[0] == 1)
					{
						GetUnitInfoList(oppoFieldInfo.UnitList, tarUnitList);
					}
					else if (tarParams[0] == 2)
					{
						GetUnitInfoList(selfFieldInfo.UnitList, tarUnitList);
						GetUnitInfoList(oppoFieldInfo.UnitList, tarUnitList);
					}
					GetUnitListByCategory(tarUnitList, tarUnitList, CardCategory.Monster, Op.Equal, isAlive: true);
					GetUnitListByCost(tarUnitList, tarUnitList, tarParams[1], (Op)tarParams[2]);

					ReplaceIdList(tarUnitList, CreateRandomTable(CreateIndexTable(tarUnitList), tarParams[3], dchk: true), tarUnitList);
					selectNum = GetSelectNum(tarUnitList, tarParams[3]);
					break;
				case Ability_Target.ChoiceZMonster_XPlayerLifeYConst:
					//選択　以下の　プレイヤーの　ライフフィールド数YCONST　分のモンスターの数
					break;
				case Ability_Target.ChoiceXFieldMonster_BpYZ:
					//選択　プレイヤーのフィールドにいる　BパワーがYとZの間パワーのモンスターカードから　Xの枚数選ぶ
					break;
				case Ability_Target.ChoiceXField_YElement_ZSelect:
					//以下のカードから　エレメントがYか属性が無いモンスター選択　Ｚ
					break;

				case Ability_Target.ChoiceXField_SameTriggerCard_CostYZ_ASelect:
					//選択　以下のフィールドをから発動されたカードでコストの形成　YZ　Aの場合
					break;
				case Ability_Target.RandomChoiceXPlayerDeck_SameTriggerCard_YSelect:
					//ランダム　以下のプレイヤー山札を発動元のカードと同じだった場合に　Yの枚選択
					break;
				case Ability_Target.ChoiceXPlayerTrash_SameTriggerCard_YSelect:
					//選択　以下のプレイヤー捨て札　発動元のカードと同じだった場合限　Yの枚選択
					break;


				// Unlisted targets leave both lists empty, selectNum and selectMax at zero, and
				// nextCondition true, so only the unit-UI check below can reject them.
				default:
					break;
			}
			//★★小石関連
			//ガードなどのユニット選択対象UIが必要な場合は対象のユニットから小石持ちを
			if(IsUnitTargetUiNecessary(ability,isSecond))
			{
				// The filter runs only on a non-empty list and uses the card that selfPlayer finds
				// for checkTargetHandle. When the UI is needed, a list that is empty from the case
				// or after this call clears nextCondition. This also affects the player-only
				// targets, whose unit list is always empty.
				if (tarUnitList.Count > 0)
				{
					ServerCardInfo cardInfo = selfPlayer.SearchCardByHandle(checkTargetHandle);
					GetUnitListByNoElementAbilitySelected(cardInfo, tarUnitList, tarUnitList);
				}
				if (tarUnitList.Count == 0)
				{
					nextCondition = false;
				}
			}


			//選択最大数を変数に格納
			if (selectMax == 0)
			{
				// Cases that read a maximum from tarParams store it before this point; a maximum
				// of zero, whether unset or read as 0, falls back to selectNum. With ChoiceMyHandX
				// and tarParams {1, 0}, selectMax becomes the GetSelectNum result.
				selectMax = selectNum;
			}

			// アビリティ実行フラグが立っていれば、結果を保存
			if (isAct)
			{
				// The stored lists are cleared for every first effect, and for a second effect
				// unless its target is No, BothPlayer, MyPlayer or RivalPlayer. Those four add no
				// units or cards on the second pass, so skipping the clear keeps the first
				// effect's targets while the player and count fields below are overwritten.
				if (!isSecond
				|| (abilityTagFor1 != Ability_Target.No
				&& abilityTagFor1 != Ability_Target.BothPlayer
				&& abilityTagFor1 != Ability_Target.MyPlayer
				&& abilityTagFor1 != Ability_Target.RivalPlayer))
				{
					TarUnitList.Clear();
					TarCardList.Clear();
				}

				// Every player and count field is overwritten on each stored call, including
				// m_tarPlayer2, which becomes null when the case set no second player.
				m_SelfPlayer = selfPlayer;
				m_OppoPlayer = oppoPlayer;

				m_tarPlayer1 = tarPlayer;
				m_tarPlayer2 = tarPlayer2;
				m_SelectNum = selectNum;
				m_SelectMax = selectMax;
				m_RandomSelectNum = randomSelectNum;

				// The lists are appended, not assigned, so they extend whatever the clear step
				// above kept.
				TarUnitList.AddRange(tarUnitList);
				TarCardList.AddRange(tarCardList);
			}

			//対象に取っていいものがない場合
			return nextCondition;

		}


        #endregion

    }
}
