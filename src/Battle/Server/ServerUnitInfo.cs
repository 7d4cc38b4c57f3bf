/*
 * Holds the server-side battle state of one unit on the field and applies the rules that change
 * it. Battle points come from three sources. The stored value is changed by DecBp, MulBp, Recovery
 * and level changes. Multipliers and damage are recorded as UnitAbilityInfo entries, and overflow
 * damage is kept in a separate counter. GetBp combines all three, and CheckDead decides death from
 * the combined value. Special effects live in an indexed list that guard, attack and block checks
 * search by label. Changes to the owner's units and kills of the opponent's units are reported to
 * the shared BattleServer mission and counters unless m_MissionCountUpdate is off during a copy.
 */
using System;
using System.Collections.Generic;
using Battle.Server.Ability;
using UnityEngine;

namespace Battle.Server {
	#region ストレージサーバーで送られてくる各ユニット情報
	[Serializable]
	public class ServerUnitInfo {
		private int m_Index = 0;					// ユニットインデックス
		private Battle.Turn m_Turn;					// 所属プレイヤー
		private int m_Bp = 0;						// バトルポイント
		private int m_BpMax = 0;					// バトルポイント上限値
		/// <summary>
		/// Signed offset added to m_BpMax by GetBaseBp and Recovery. It is changed by DownBaseBp
		/// and MulBaseBp, not by level changes.
		/// </summary>
		private int m_BpMaxChangeValue;				// バトルポイント上限値の変動分
		private int m_Lv = 0;						// レベル
		private bool				m_Activate;			// 行動可能フラグ
		private bool				m_IsSummonsBuzz;	// 召喚酔いフラグ
		private bool				m_IsOverClock;		// オーバークロックフラグ
		private bool				m_IsAttack;			// 攻撃可能フラグ
		private bool				m_IsBlock;			// ブロック可能フラグ
		private bool				m_IsDead;			// 死亡フラグ
		private bool				m_IsBreak;			// 破壊フラグ
		private bool				m_IsBounce;			// バウンスフラグ
		/// <summary>
		/// Active special effects, searched linearly by label or by their Index.
		/// </summary>
		private List<ServerBaseUnitSpEffect> m_SpEffects = new List<ServerBaseUnitSpEffect>();	// 特殊効果
		/// <summary>
		/// Next Index handed out by AddSpEffect. It only ever increases, so removed indices are not
		/// reused.
		/// </summary>
		private int					m_SpEffectIndex		= 0;	// 空きのスペシャル効果Index
		private ServerCardInfo		m_CardInfo;					// カード情報
		UnitAbilityInfo				m_UnitAbilityInfo	= new UnitAbilityInfo();		// ユニットスキル情報
		/// <summary>
		/// Damage beyond the stored BP. When a hit of 500 lands on 300 BP, this grows by 200, and
		/// GetBp keeps subtracting it until Recovery clears it.
		/// </summary>
		private int	m_BpMinusDamage;			// ダメージのBP減
		bool		m_BlockCemetary;			// 墓地に行くのをブロックするか
		bool		m_IsDeadAbility = false;	//ディテールウィンドウ表示用
		/// <summary>
		/// When false, setters skip mission and kill-counter reporting. The copy paths turn it off
		/// so that replaying another unit's flags is not counted as new events.
		/// </summary>
		bool		m_MissionCountUpdate;
		/// <summary>
		/// Turns left before UpdateLifeSpan marks a Virus-category card dead.
		/// </summary>
		int			m_LifeSpan;
		public bool IsStatusFixed { get; private set; }// 症状固定
		private bool	m_IsCopy;				// コピーされて付加
		/// <summary>
		/// Starting BP is the card table entry for the card's level minus one, so level 1 reads
		/// BattlePoint[0]. The unit starts at full BP, activated, summon-sick and unable to attack
		/// or block. The BP report to the mission happens before the level field is set, but it
		/// only needs GetBp.
		/// </summary>
		public ServerUnitInfo(Turn turn, ServerCardInfo card, int index) {
			m_MissionCountUpdate = true;
			m_CardInfo = card;
			m_CardInfo.SetIndex(index);
			m_Index = index;
			m_Turn = turn;
			m_BpMax = m_CardInfo.BaseCardInfo.BattlePoint[card.Lv - 1];
			m_BpMaxChangeValue = 0;
			m_Bp = m_BpMax;
			if (m_Turn == BattleServer.Instance.BattleInfo.MyPlayer.Turn && m_MissionCountUpdate) {
				BattleServer.Instance.Mission.UnitBpOver(GetBp());
			}
			m_Lv = card.Lv;
			m_Activate = true;
			m_IsOverClock = false;

			m_IsSummonsBuzz = true;
			m_IsAttack = false;
			m_IsBlock = false;
			m_IsDead = false;
			m_IsBreak = false;
			m_IsBounce = false;

			m_SpEffectIndex		= 0;
			m_BpMinusDamage		= 0;
			m_BlockCemetary		= false;
			IsDeadAbility		= false;

			m_LifeSpan			= AbilityData.DefaultVirusLifeSpan;
			m_IsCopy			= false;
			IsStatusFixed		= false;
		}

		/// <summary>
		/// Builds an independent copy. Special effects and card info are deep-copied, and ability
		/// info is copied through DeepCopy. Reporting is off while the flags are set, so copying a
		/// dead opponent unit does not add a kill.
		/// </summary>
		public ServerUnitInfo(ServerUnitInfo src)
		{
			m_MissionCountUpdate = false;
			SetIndex(src.Index);
			SetTurn(src.Turn);
			SetBp(src.Bp);
			SetBpMax(src.BpMax);
			SetBpMaxChangeValue(src.BpMaxChangeValue);
			SetLv(src.Lv);
			SetActivate(src.Activate);
			SetIsSummonsBuzz(src.IsSummonsBuzz);
			SetIsOverClock(src.IsOverClock);
			SetIsAttack(src.IsAttack);
			SetIsBlock(src.IsBlock);
			SetIsDead(src.IsDead);
			SetIsBreak(src.IsBreak);
			SetIsBounce(src.IsBounce);
			SetIsStatusFixed(src.IsStatusFixed);

			m_SpEffectIndex		= src.m_SpEffectIndex;
			for (int i = 0; i < src.m_SpEffects.Count; i++) {
				m_SpEffects.Add(src.m_SpEffects[i].DeepCopy());
			}
			m_CardInfo			= src.m_CardInfo.DeepCopy();
			m_UnitAbilityInfo.DeepCopy(src.m_UnitAbilityInfo);
			m_BpMinusDamage		= src.BpMinusDamage;
			m_BlockCemetary		= src.BlockCemetary;
			m_IsDeadAbility		= src.IsDeadAbility;
			m_MissionCountUpdate = true;
			SetLifeSpan(src.LifeSpan);
			SetIsCopy(src.IsCopy);
		}
		
		public void SetIndex(int value)
		{ 
			m_Index		= value;
		}
		public int Index
		{
			get { return m_Index; }
		}

		public void SetTurn(Turn value)
		{ 
			m_Turn		= value;
		}
		public Turn Turn
		{
			get { return m_Turn; }
		}

		public void SetBp(int value)
		{
			// Stored BP may be negative down to -InnerBPMax, although DecBp and MulBp only ever
			// store values from 0 upward.
			m_Bp = Mathf.Clamp(value, -BattleDefine.InnerBPMax, BattleDefine.InnerBPMax);
		}
		public int Bp
		{
			get { return m_Bp; }
		}

		public void SetBpMax(int value)
		{
			// The maximum cannot go below zero, unlike the signed BP and change value.
			m_BpMax = Mathf.Clamp(value, 0, BattleDefine.InnerBPMax);
		}
		public int BpMax
		{
			get { return m_BpMax; }
		}

		public void SetBpMaxChangeValue(int value) {
			m_BpMaxChangeValue = Mathf.Clamp(value, -BattleDefine.InnerBPMax, BattleDefine.InnerBPMax);
		}
		public int BpMaxChangeValue
		{
			get { return m_BpMaxChangeValue; }
		}

		public void SetLv(int value)
		{ 
			m_Lv		= value;
		}
		public int Lv
		{
			get { return m_Lv; }
		}

		public void SetActivate(bool value)
		{ 
			m_Activate		= value;
		}
		public bool Activate
		{
			get { return m_Activate; }
		}

		public void SetIsSummonsBuzz(bool value)
		{ 
			m_IsSummonsBuzz		= value;
		}
		public bool IsSummonsBuzz
		{
			get { return m_IsSummonsBuzz; }
		}

		public void SetIsOverClock(bool value)
		{ 
			m_IsOverClock		= value;
		}
		public bool IsOverClock
		{
			get { return m_IsOverClock; }
		}

		public void SetIsAttack(bool value)
		{ 
			m_IsAttack		= value;
		}
		public bool IsAttack
		{
			get { return m_IsAttack; }
		}

		public void SetIsBlock(bool value)
		{ 
			m_IsBlock		= value;
		}
		public bool IsBlock
		{
			get { return m_IsBlock; }
		}

		/// <summary>
		/// Only a real change of the flag runs the body, so setting the same value twice reports
		/// once. For an opponent's unit, the kill counter and the mission are updated on that
		/// change.
		/// </summary>
		public void SetIsDead(bool value) {
			if (m_IsDead != value) {
				m_IsDead = value;
				if (m_Turn == BattleServer.Instance.BattleInfo.OpponentPlayer.Turn && m_MissionCountUpdate) {
					BattleServer.Instance.BattleInfo.Counter.ResultKillNum++;
					BattleServer.Instance.Mission.OpponentUnitBreak();
				}
			}
		}
		public bool IsDead
		{
			get { return m_IsDead; }
		}

		public void SetIsBreak(bool value)
		{ 
			m_IsBreak		= value;
		}
		public bool IsBreak
		{
			get { return m_IsBreak; }
		}

		public void SetIsBounce(bool value)
		{ 
			m_IsBounce		= value;
		}
		public bool IsBounce
		{
			get { return m_IsBounce; }
		}
		//症状固定関連
		public void	SetIsStatusFixed(bool flag)		{ IsStatusFixed = flag; }

		/// <summary>
		/// With the default argument, a unit that is not status-fixed counts as living even if its
		/// dead, bounce or break flag is set. Only status-fixed units, or a call with false, are
		/// judged by those flags.
		/// </summary>
		public bool	IsLiving(bool isStatusFixed=true) {
			if( isStatusFixed && !IsStatusFixed )	return true;	//症状固定していない場合は無条件に存在
			if (IsDead || IsBounce || IsBreak) {
				return false;
			}
			return true;
		}

		public void SetCardInfo(ServerCardInfo value)
		{ 
			m_CardInfo		= value;
		}
		public ServerCardInfo CardInfo
		{
			get { return m_CardInfo; }
		}

		public CardHandle CardHandle {
			get { return m_CardInfo.CardHandle; }
		}
		public List<ServerBaseUnitSpEffect> SpEffects {
			get { return m_SpEffects; }
		}
		public UnitAbilityInfo UnitAbilityInfo
		{
			get { return m_UnitAbilityInfo; }
		}

		public void SetBpMinusDamage(int value)
		{ 
			m_BpMinusDamage = Mathf.Clamp(value, -BattleDefine.InnerBPMax, BattleDefine.InnerBPMax);
		}
		public int BpMinusDamage
		{
			get{ return m_BpMinusDamage; }
		}

		/// <summary>墓地に行くのをブロックするか</summary>
		public bool BlockCemetary {
			get { return m_BlockCemetary; }
			set { m_BlockCemetary = value; }
		}

		/// <summary>撃破/破壊能力済みか</summary>
		public bool IsDeadAbility {
			get { return m_IsDeadAbility; }
			set { m_IsDeadAbility = value; }
		}
		/// <summary>寿命をセット</summary>
		public void SetLifeSpan(int value) {
			m_LifeSpan = value;
		}

		/// <summary>寿命を取得</summary>
		public int LifeSpan {
			get { return m_LifeSpan; }
		}
		/// <summary>Copy持っているか</summary>
		public void SetIsCopy(bool value)
		{
			m_IsCopy = value;
		}
		public bool IsCopy
		{
			get { return m_IsCopy; }
		}

		/// <summary>
		/// Overwrites this unit from another one in place, with reporting suppressed. Unlike the
		/// copy constructor, the effect list ends up holding the same effect objects as the source,
		/// and CardInfo is the same reference. A later change to those objects through either unit
		/// is seen by both.
		/// </summary>
		public void Copy(ServerUnitInfo _param)
		{
			m_MissionCountUpdate = false;
			SetIndex(_param.Index);
			SetTurn(_param.Turn);
			SetBp(_param.Bp);
			SetBpMax(_param.BpMax);
			SetBpMaxChangeValue(_param.BpMaxChangeValue);
			SetLv(_param.Lv);
			SetActivate(_param.Activate);
			SetIsSummonsBuzz(_param.IsSummonsBuzz);
			SetIsOverClock(_param.IsOverClock);
			SetIsAttack(_param.IsAttack);
			SetIsBlock(_param.IsBlock);
			SetIsDead(_param.IsDead);
			SetIsBreak(_param.IsBreak);
			SetIsBounce(_param.IsBounce);
			SetIsStatusFixed(_param.IsStatusFixed);

			m_SpEffectIndex		= _param.m_SpEffectIndex;
			m_SpEffects.Clear();
			m_SpEffects.AddRange(_param.SpEffects);
			m_CardInfo			= _param.CardInfo;
			m_UnitAbilityInfo.Copy( _param.UnitAbilityInfo );
			SetBpMinusDamage(_param.BpMinusDamage);
			m_BlockCemetary		= _param.BlockCemetary;
			m_IsDeadAbility		= _param.IsDeadAbility;
			m_MissionCountUpdate = true;
			SetLifeSpan(_param.LifeSpan);
			SetIsCopy(_param.IsCopy);
		}

		/// <summary><para>unitDataの状態を更新</para>
		/// <para>行動制限等がないか確認する</para></summary>
		public void StateUpdate() {
			// Recomputes the attack and block flags from the turn state. Call it again after
			// Activate, summon sickness or effects change.
			ServerProgressInfo progress = BattleServer.Instance.BattleInfo.ProgressInfo;
			// 攻撃可能か
			m_IsAttack =
				m_Activate && !m_IsSummonsBuzz &&
				m_Turn == progress.Turn &&
				!(progress.Round == 1 && progress.Turn == Turn.First);

			// A NotAttack effect overrides every condition above.
			if (FindSpEffect(ServerUnitLabelDefine.SpEffectLabel.NotAttack) != null) {
				m_IsAttack = false;
			}

			// ブロック可か
			m_IsBlock = m_Activate;

			if (FindSpEffect(ServerUnitLabelDefine.SpEffectLabel.NotBlock) != null) {
				m_IsBlock = false;
			}
		}

		/// <summary>現在のバトルポイントを取得</summary>
		public int GetBp( bool isClamp = true ) {
			int bp		= (int)m_Bp;
			if( m_UnitAbilityInfo.FindAbilitys( Battle.UnitAbilityInfo.UnitParamType.BpMul ).Exists( a => a.Active ) )	{
				float temBp	= bp * m_UnitAbilityInfo.GetValueF( Battle.UnitAbilityInfo.UnitParamType.BpMul );
				// A multiplier must not round a positive BP down to zero. Example: 1 × 0.5
				// truncates to 0, so it is raised to 1. The product stays a float until after this
				// check, so fractions below 1 reach it.
				if( temBp < 1.0f && temBp > 0.0f )	temBp = 1.0f;
				bp = (int)temBp;
			}
			// Both damage sources are subtracted after the multiplier, so multipliers do not scale
			// damage.
			bp = bp - m_UnitAbilityInfo.GetValue( Battle.UnitAbilityInfo.UnitParamType.BpDmamage ) - m_BpMinusDamage;
			bp = Mathf.Clamp( bp, -BattleDefine.InnerBPMax, BattleDefine.InnerBPMax );
			if( !isClamp ) return bp;
			return Mathf.Max( 0, bp);
		}
		
		// 現在の最大バトルポイント値を取得する（倍率を考慮）
		public int GetBaseBp() {
			// Full BP before multipliers or damage. Recovery restores BP to this value.
			return m_BpMax + m_BpMaxChangeValue;
		}

		/// <summary>バトルポイントを減少させる</summary>
		public int DecBp(int value) {
			// A positive value is damage and a negative value heals. These early exits leave BP
			// unchanged when it already sits at the limit in the direction of the change.
			if(value > 0f ){
				if( m_Bp <= -BattleDefine.InnerBPMax )	return m_Bp;
			}else{
				if( m_Bp >= BattleDefine.InnerBPMax )			return m_Bp;
			}

			value = (int)Mathf.Clamp( (float)value, -BattleDefine.InnerBPMax, BattleDefine.InnerBPMax );
			// BpGuard cancels all damage. NowBpGuard, checked next, cancels any value below the
			// current effective BP, meaning a hit that would not bring it to zero.
			if (value > 0 && FindSpEffect(ServerUnitLabelDefine.SpEffectLabel.BpGuard) != null){
				return m_Bp;	// BPガード
			}
			if( value < GetBp( true ) && FindSpEffect( ServerUnitLabelDefine.SpEffectLabel.NowBpGuard ) != null )	{
				return m_Bp;		// BPガード
			}
			// Damage beyond the stored BP is kept in m_BpMinusDamage. Example: 500 against 300
			// adds 200 there, and the stored BP becomes 0.
			if( m_Bp - value < 0 ){
				m_BpMinusDamage += value - m_Bp;	//ダメージのBP減の加算
				m_BpMinusDamage = Mathf.Clamp( m_BpMinusDamage, -BattleDefine.InnerBPMax, BattleDefine.InnerBPMax );
			}
			SetBp(Mathf.Clamp( m_Bp - value, 0, BattleDefine.InnerBPMax ));
			return m_Bp;
		}

		/// <summary>バトルポインを割合乗算</summary>
		public int MulBp(float value) {
			// The product is truncated to an int, but a positive fraction is first raised to 1.
			// Example: 3 × 0.2 = 0.6 becomes 1. The result is kept between 0 and InnerBPMax.
			float damage		= m_Bp * value;
			if( damage < 1.0f && damage > 0.0f )	damage = 1.0f;
			SetBp(Mathf.Clamp( (int)damage, 0, BattleDefine.InnerBPMax ));
			return m_Bp;
		}
		
		/// <summary>
		/// Status-fixed units are never marked dead here. Any other unit dies when effective BP
		/// reaches 0, unless a DeathGuard effect exists, in which case stored BP is set to 1
		/// instead and the unit stays alive.
		/// </summary>
		public void CheckDead()
		{
			if( IsStatusFixed )	return;
			if (m_Turn == BattleServer.Instance.BattleInfo.MyPlayer.Turn && m_MissionCountUpdate) {
				BattleServer.Instance.Mission.UnitBpOver(GetBp());
			}
			if( GetBp() == 0 )
			{
				if( FindSpEffect( ServerUnitLabelDefine.SpEffectLabel.DeathGuard ) != null )
				{
					SetBp( 1 );
					return;
				}
				SetIsDead(true);
			}
		}

		/// <summary>
		/// Predicts, without changing state, whether a hit would kill the unit. It applies the same
		/// BpGuard and NowBpGuard rules as DecBp. Example: effective BP 300 and damage 300 gives 0,
		/// which counts as dead.
		/// </summary>
		public bool IsDeadDamage(int damage)
		{
			damage				= (int)Mathf.Clamp( (float)damage, -BattleDefine.InnerBPMax, BattleDefine.InnerBPMax );
			if (damage > 0 && FindSpEffect(ServerUnitLabelDefine.SpEffectLabel.BpGuard) != null)	damage = 0;	// BPガード
			if (damage < GetBp( true ) && FindSpEffect(ServerUnitLabelDefine.SpEffectLabel.NowBpGuard) != null ) damage = 0;	// BPガード
			if( GetBp() - damage <= 0 )
			{
				return true;
			}
			return false;
		}

		/// <summary><para>バトルポイント減</para>
		///<para>off_カード</para>
		/// <para>カードハンドル</para>
		/// <para>on_能力</para>
		/// <para>off_効果</para>
		/// <para>持続期間</para>
		/// <para>2回攻撃フラグ</para></summary>
		public UnitAbilityInfo.AddType DecBpDamage(Turn turn, CardHandle cardHandle, int damage, AbilityInfo ability, Ability_Efficacy effect, Ability_EffectSpan span, bool isSecond, bool isActive)
		{
			// Stored BP is left unchanged here. The damage is recorded as a BpDmamage ability
			// entry, and GetBp subtracts it from then on. Nothing is recorded for a unit that is
			// not living, or as healing (negative damage) on a dead unit.
			if(damage > 0f ){
				if( m_Bp <= -BattleDefine.InnerBPMax )	return Battle.UnitAbilityInfo.AddType.None;
			}else{
				if( m_Bp >= BattleDefine.InnerBPMax )			return Battle.UnitAbilityInfo.AddType.None;
			}

			if( !IsLiving() ) return Battle.UnitAbilityInfo.AddType.None;
			if( damage < 0f && IsDead ) 		return Battle.UnitAbilityInfo.AddType.None;
			UnitAbilityInfo.AddType addType = m_UnitAbilityInfo.AddValue(turn, cardHandle, damage, ability, effect, span, isSecond, Battle.UnitAbilityInfo.UnitParamType.BpDmamage, isActive );
			return addType;
		}

		/// <summary><para>バトルポイント乗算</para>
		/// <para>off_カード</para>
		/// <para>カードハンドル</para>
		/// <para>on_能力</para>
		/// <para>off_効果</para>
		/// <para>持続期間</para>
		/// <para>2回攻撃フラグ</para></summary>
		public UnitAbilityInfo.AddType MulBpValue(Turn turn, CardHandle cardHandle, float mul, AbilityInfo ability, Ability_Efficacy effect, Ability_EffectSpan span, bool isSecond, bool isActive)
		{
			// Records a BpMul entry, which GetBp applies to stored BP while it is active.
			if( !IsLiving() ) return Battle.UnitAbilityInfo.AddType.None;
			UnitAbilityInfo.AddType addType = m_UnitAbilityInfo.AddValueF(turn, cardHandle, mul, ability, effect, span, isSecond, Battle.UnitAbilityInfo.UnitParamType.BpMul, isActive );
			return addType;
		}

		/// <summary>バトルポイントを回復</summary>
		public void Recovery(bool checkDead = true) {
			// Restores stored BP to the full value and clears overflow damage. BpDmamage and BpMul
			// ability entries stay, so GetBp can still report less than the restored value.
			SetBp( m_BpMax + m_BpMaxChangeValue );
			m_BpMinusDamage = 0;
			if( checkDead ) CheckDead();
		}

		/// <summary>バトルポイント上限値を減らす</summary>
		public int DownBaseBp(int value) {
			// Lowers both the current BP and the max offset by the same amount. Example: BP 200
			// with value 300 gives overflow damage +100, BP 0, and an offset 300 lower.
			if( !IsLiving() )	return m_BpMaxChangeValue;
			if( m_Bp - value < 0 ){
				m_BpMinusDamage += value - m_Bp;	//ダメージのBP減の加算
			}
			SetBp(Mathf.Max(0, m_Bp - value ));
			m_BpMaxChangeValue = m_BpMaxChangeValue - value;
			SetBp(Mathf.Clamp( m_Bp, -BattleDefine.InnerBPMax, BattleDefine.InnerBPMax));
			m_BpMinusDamage = Mathf.Clamp( m_BpMinusDamage, -BattleDefine.InnerBPMax, BattleDefine.InnerBPMax );
			m_BpMaxChangeValue = Mathf.Clamp( m_BpMaxChangeValue, -BattleDefine.InnerBPMax, BattleDefine.InnerBPMax );
			return m_BpMaxChangeValue;
		}

		/// <summary>バトルポイント上限値をかける</summary>
		public int MulBaseBp(float value) {
			if( !IsLiving() )	return m_BpMaxChangeValue;
			// Scales current BP and the max offset, raising positive fractions to 1. A negative
			// offset is clamped to 0, so it cannot stay below the base maximum after this call.
			float damage		= m_Bp * value;
			float baseDamage	= m_BpMaxChangeValue * value;
			if( damage < 1.0f && damage > 0.0f )	damage = 1.0f;
			if( baseDamage < 1.0f && baseDamage > 0.0f )	baseDamage = 1.0f;
			SetBp( (int)damage );
			m_BpMaxChangeValue	= (int)baseDamage;
			
			SetBp(Mathf.Clamp( m_Bp, 0, BattleDefine.InnerBPMax ));
			m_BpMaxChangeValue = Mathf.Clamp( m_BpMaxChangeValue, 0, BattleDefine.InnerBPMax );
			return m_BpMaxChangeValue;
		}

		/// <summary>レベルを増減させる<para>戻り値、レベルアップかダウンか</para></summary>
		public bool LvUp(int lv = 1, bool isUp = true) {	// ダウンゾーン領域分追加
			// Level stays within 1 to 3. Raising caps at 3. Lowering floors at 1 and clears
			// overclock. Example: level 2 raised by 2 reaches 4, is capped at 3, reloads BpMax
			// from BattlePoint[2], recovers, and returns true.
			int tempLv = m_Lv;
			bool returnFlag = false;
			if (m_Lv < 3 && isUp) {
				m_Lv += lv;
				returnFlag = true;
				if (m_Lv > 3) m_Lv = 3;
			} else if (m_Lv > 1 && !isUp) {
				m_Lv -= lv;
				m_IsOverClock = false;
				if (m_Lv < 1) m_Lv = 1;
			}

			// A real level change reloads BpMax and calls Recovery, which also runs CheckDead. The
			// return value is true only for a rise, so a level drop returns false even though the
			// level changed.
			if (tempLv != m_Lv) {
				m_BpMax = m_CardInfo.BaseCardInfo.BattlePoint[m_Lv - 1];
				Recovery();
				return returnFlag;
			}
			return false;
		}

		/// <summary>レベルを増減できるか<para>true : UP, false : DOWN</para></summary>
		public bool IsLvUpOk(bool isUp = true) {							//ダウンゾーン領域分追加
			if (isUp) {
				return m_Lv < 3;
			} else {
				return m_Lv > 1;
			}
		}

		/// <summary>レベルを最大値に書き換え</summary>
		public bool OverClock() {
			// オーバークロック済みからは
			if (!IsOverClock && m_Lv == 3) {
				m_IsOverClock = true;
				// 「オーバークロックを使用しない」指示が無いなら、ユニットを行動可能に設定
				if (FindSpEffect(ServerUnitLabelDefine.SpEffectLabel.UnableAbilityOverClock) == null) {
					m_Activate = true;
					m_IsSummonsBuzz = false;
					// Needed so the attack and block flags reflect the cleared summon sickness
					// right away.
					StateUpdate();
				}
				if (m_Turn == BattleServer.Instance.BattleInfo.MyPlayer.Turn && m_MissionCountUpdate) {
					BattleServer.Instance.BattleInfo.Counter.ResultOverClockNum++;
					BattleServer.Instance.Mission.Overclock();
				}
				return true;
			}
			return false;
		}

		/// <summary>オーバークロックに指定可能ならtrue</summary>
		public bool IsOverClockOk() {
			return m_Lv == 3 && !m_IsOverClock;
		}

		/// <summary>ブロックユニット以外の能力発動可能ならtrue</summary>
		public bool IsAbilityBlock() {
			if (FindSpEffect(ServerUnitLabelDefine.SpEffectLabel.NotBlock) != null) {
				return false;
			}
			return true;
		}

		/// <summary>指定のユニットがブロックの対象になれる（攻撃がブロック可能か判定）ならtrue</summary>
		public bool IsTargetBlock(ServerUnitInfo unit) {
			// Each UnBlockable effect decides whether the given unit can block. Any effect that
			// refuses makes the result false.
			List<ServerBaseUnitSpEffect> list = FindSpEffects(ServerUnitLabelDefine.SpEffectLabel.UnBlockable);
			foreach (ServerBaseUnitSpEffect effect in list) {
				ServerUnitSpEffectUnBlockable block = (ServerUnitSpEffectUnBlockable)effect;
				if (block != null && block.IsUnBlock(unit)) {
					return false;
				}
			}
			return true;
		}

		/// <summary>指定のユニットが攻撃対象になれる（攻撃がブロック可能か判定）ならtrue</summary>
		public bool IsAttackTarget() {
			if (FindSpEffect(ServerUnitLabelDefine.SpEffectLabel.NoAttackSelected) != null) {
				return false;
			}
			return true;
		}

		/// <summary>スペシャルエフェクトを追加</summary>
		public int AddSpEffect(ServerUnitLabelDefine.SpEffectLabel label, int playerId, CardHandle cardHandle, int abilityId, Ability_EffectSpan span, int[] param) {
			// 同じラベルのスペシャルエフェクトを持っていたら追加しない
			foreach (ServerBaseUnitSpEffect effect in m_SpEffects) {
				if (effect.Label == label && effect.PlayerId == playerId && effect.UnitCardHandle == cardHandle && effect.AbilityId == abilityId) {
					return -1;
				}
				if (effect.Label == ServerUnitLabelDefine.SpEffectLabel.DisableAbility) {
					return -1;
				}
			}
			m_SpEffects.Add(ServerUnitLabelDefine.GetSpEffect(label, m_SpEffectIndex, playerId, cardHandle, abilityId, span, param));
			// playerId is compared with the player's Index here, not with a Turn.
			if (playerId == BattleServer.Instance.BattleInfo.MyPlayer.Index && m_MissionCountUpdate) {
				BattleServer.Instance.Mission.UseSpEffect(label);
			}
			// Post-increment returns the index just assigned and reserves the next one.
			return m_SpEffectIndex++;
		}

		/// <summary>指定の効果を持つスペシャルエフェクトを追加</summary>
		public UnitAbilityInfo.AddType AddSpEffect(Battle.Turn turn, CardHandle cardHandle, int seEffId, AbilityInfo ability, Ability_Efficacy effect, Ability_EffectSpan span, bool isSecond, bool isActive = true) {
			// Unlike the other overload, nothing is added to m_SpEffects. The effect id is
			// recorded as a SpEffect entry in the ability info.
			UnitAbilityInfo.AddType addType = m_UnitAbilityInfo.AddValue(turn, cardHandle, seEffId, ability, effect, span, isSecond, Battle.UnitAbilityInfo.UnitParamType.SpEffect, isActive);
			return addType;
		}

		/// <summary>スペシャルエフェクトを削除</summary>
		public int RemoveSpEffect(ServerUnitLabelDefine.SpEffectLabel label, int playerId, CardHandle cardHandle, int abilityId) {
			// Removes only the first match and returns its Index, or -1. Returning right after
			// Remove also stops the foreach before it can move on over the changed list.
			foreach (ServerBaseUnitSpEffect effect in m_SpEffects) {
				if (effect.Label == label && effect.PlayerId == playerId && effect.UnitCardHandle == cardHandle && effect.AbilityId == abilityId) {
					m_SpEffects.Remove(effect);
					return effect.Index;
				}
			}
			return -1;
		}

		/// <summary>スペシャルエフェクトを上書き</summary>
		public void OverWriteSpEffect(int no, ServerUnitLabelDefine.SpEffectLabel label, int playerId, CardHandle cardHandle, int abilityId, Ability_EffectSpan span, int[] param) {
			// no is a position in the list, not an effect Index. The replacement keeps the old
			// effect's Index, so lookups by Index still find it.
			ServerBaseUnitSpEffect baseEffect = m_SpEffects[no];
			int index = baseEffect.Index;
			m_SpEffects.Remove(baseEffect);
			m_SpEffects.Insert(no, ServerUnitLabelDefine.GetSpEffect(label, index, playerId, cardHandle, abilityId, span, param));
		}

		/// <summary>スペシャルエフェクトを検索する</summary>
		public ServerBaseUnitSpEffect FindSpEffect(int index) {
			// Matches by the Index assigned in AddSpEffect. The label overloads below take
			// precedence when given an SpEffectLabel.
			foreach (ServerBaseUnitSpEffect effect in m_SpEffects) {
				if (effect.Index == index) {
					return effect;
				}
			}
			return null;
		}

		/// <summary>スペシャルエフェクトを検索する</summary>
		public List<ServerBaseUnitSpEffect> FindSpEffects(int index) {
			List<ServerBaseUnitSpEffect> list = new List<ServerBaseUnitSpEffect>();
			foreach (ServerBaseUnitSpEffect effect in m_SpEffects) {
				if (effect.Index == index) {
					list.Add(effect);
				}
			}
			return list;
		}

		/// <summary>スペシャルエフェクトを検索する</summary>
		public ServerBaseUnitSpEffect FindSpEffect(ServerUnitLabelDefine.SpEffectLabel label) {
			foreach (ServerBaseUnitSpEffect effect in m_SpEffects) {
				if (effect.Label == label) {
					return effect;
				}
			}
			return null;
		}

		/// <summary>スペシャルエフェクトを検索する</summary>
		public List<ServerBaseUnitSpEffect> FindSpEffects(ServerUnitLabelDefine.SpEffectLabel label) {
			List<ServerBaseUnitSpEffect> list = new List<ServerBaseUnitSpEffect>();
			foreach (ServerBaseUnitSpEffect effect in m_SpEffects) {
				if (effect.Label == label) {
					list.Add(effect);
				}
			}
			return list;
		}

		/// <summary>スペンで能力とスペシャルエフェクトをチェック</summary>
		public void CheckSpan(Ability_EffectSpan span) {
			// Expires ability entries and effects whose span matches. Matches are collected first
			// and removed afterwards, because removing from m_SpEffects inside its own foreach
			// would throw.
			m_UnitAbilityInfo.CheckSpan(span);
			List<ServerBaseUnitSpEffect> spEffectList = new List<ServerBaseUnitSpEffect>();
			foreach (ServerBaseUnitSpEffect effect in m_SpEffects) {
				if(effect.Span == span) {
					spEffectList.Add(effect);
				}
			}
			foreach (ServerBaseUnitSpEffect effect in spEffectList) {
				m_SpEffects.Remove(effect);
			}
			//毒で死ぬ可能性を考慮
			CheckDead();
		}

		/// <summary>
		/// After the ability entry is removed, every effect granted by the same player's turn and
		/// card handle is removed with it. Nothing happens if the ability was not held.
		/// </summary>
		public void RemoveAbility(UnitAbilityInfo.UnitAbility ability) {
			if (m_UnitAbilityInfo.Remove(ability)) {
				List<ServerBaseUnitSpEffect> list = new List<ServerBaseUnitSpEffect>();
				foreach( ServerBaseUnitSpEffect effect in m_SpEffects) {
					ServerPlayerInfo info = BattleServer.Instance.BattleInfo.PlayerInfo( effect.PlayerId );
					if (ability.Turn == info.Turn && ability.CardHandle == effect.UnitCardHandle) {
						list.Add(effect);
					}
				}
				foreach( ServerBaseUnitSpEffect effect in list) {
					m_SpEffects.Remove(effect);
				}
			}
		}

		/// <summary>能力を削除</summary>
		public void RemoveAbility(CardHandle cardHandle, int abilityId, bool isSecond) {
			UnitAbilityInfo.UnitAbility ability = m_UnitAbilityInfo.FindAbility(cardHandle, abilityId);
			// The entry is removed only if its second-attack flag matches isSecond.
			if (ability != null && ability.IsSecond == isSecond) {
				RemoveAbility(ability);
			}
		}

		/// <summary>LifeSpan更新<para>戻り値 :  条件充足に影響ないか</para></summary>
		public bool UpdateLifeSpan(Ability_EffectSpan span) {
			// Counts down only at the turn end of the unit's owner, and only for Virus cards.
			// Example: life span 2 becomes 1 and returns true. The next count reaches 0, sets the
			// dead flag and returns false.
			if (span == Ability_EffectSpan.TurnEnd && this.Turn == BattleServer.Instance.BattleInfo.GetTurnPlayer().Turn) {
				if (m_CardInfo.BaseCardInfo.Category == Alralin.Modules.StaticData.Types.CardCategory.Virus) {
					m_LifeSpan--;
					if (m_LifeSpan > 0) {
						return true;
					}
					// The field is set directly, so the SetIsDead kill counter and mission report
					// are not triggered.
					m_IsDead = true;
				}
			}
			return false;
		}

		public UnitAbilityInfo.AddType AddAbilityRemove(Turn turn, CardHandle cardHandle, AbilityInfo ability, Ability_Efficacy effect, Ability_EffectSpan span, bool isSecond, bool isActive) {
			// Records a Remove-type ability entry with value 0.
			UnitAbilityInfo.AddType retval = m_UnitAbilityInfo.AddValue(turn, cardHandle, 0, ability, effect, span, isSecond, Battle.UnitAbilityInfo.UnitParamType.Remove, isActive);
			return retval;
		}

		/// <summary>指定の能力を取得</summary>
		public UnitAbilityInfo.UnitAbility GetUnitAbility(CardHandle cardHandle, int abilityId) {
			return m_UnitAbilityInfo.FindAbility(cardHandle, abilityId);
		}

		/// <summary>指定の能力を取得</summary>
		public List<UnitAbilityInfo.UnitAbility> GetUnitAbility(Battle.UnitAbilityInfo.UnitParamType type) {
			return m_UnitAbilityInfo.FindAbilitys(type);
		}
		/// <summary>ダメージ判定を行う<para>受けてダメージを受けるならtrue</para></summary>
		public bool CheckBpDamage(int damage, Turn playerTurn	) {
			// Returns false if any guard stops damage from the player on the given turn: BpGuard,
			// a BpGuardByEffect that matches that player, or any NowBpGuard that rejects this
			// damage against the current effective BP.
			if (FindSpEffect(ServerUnitLabelDefine.SpEffectLabel.BpGuard) != null)  return false;	// BPガード
			ServerUnitSpEffectBpGuardByEffect bpGuard = (ServerUnitSpEffectBpGuardByEffect)FindSpEffect( ServerUnitLabelDefine.SpEffectLabel.BpGuardByEffect );
			if( bpGuard != null ){
				ServerPlayerInfo player	= BattleServer.Instance.BattleInfo.GetTurnPlayer( playerTurn );
				if (bpGuard.IsBpGuard(player)) {
					return false;
				}
			}
			List<ServerBaseUnitSpEffect> bpGuardList	= FindSpEffects( ServerUnitLabelDefine.SpEffectLabel.NowBpGuard );
			for( int i = 0; i < bpGuardList.Count; i++ ){
				ServerBaseUnitSpEffect baseSpEffect		= bpGuardList[i];
				ServerUnitSpEffectNowBpGuard spEffect	= (ServerUnitSpEffectNowBpGuard)baseSpEffect;
				if( spEffect.IsGuard( GetBp( true ), damage ) )	return false;
			}
			return true;
		}
	}

	#region 各スペシャルエフェクトの基底クラス
	[Serializable]
	public abstract class ServerBaseUnitSpEffect {
		protected int m_Index;			// スペシャルエフェクトindex
		protected int m_PlayerId;		// 付与元プレイヤー
		protected CardHandle m_UnitCardHandle;		// カードハンドルID
		protected string m_ExecutorName;// 付与元ユニットの名前
		protected int m_AbilityId;		// 能力ID（0=効果、7以上=能力）
		protected Ability_EffectSpan m_Span;		// 持続期間

		/// <summary>
		/// Fixed at five slots. A param array longer than five makes the constructor's copy loop
		/// throw, and unused slots stay 0.
		/// </summary>
		protected int[] m_Param	= new int[5];

		public ServerBaseUnitSpEffect(int index, int playerId, CardHandle cardHandle, int abilityId, Ability_EffectSpan span, int[] param) {
			m_Index = index;
			m_PlayerId = playerId;
			m_UnitCardHandle =cardHandle;
			m_AbilityId = abilityId;
			m_Span = span;

			if( param != null )	{
				for( int i = 0; i < param.Length; i++ )	{
					m_Param[i]		= param[i];
				}
			}
		}
		/// <summary>スペシャルエフェクトラベル</summary>
		public abstract ServerUnitLabelDefine.SpEffectLabel Label { get; }
		/// <summary>インデックス</summary>
		public int Index { get { return m_Index; } }
		/// <summary>プレイヤーID</summary>
		public int PlayerId { get { return m_PlayerId; } }
		/// <summary>カードハンドルID</summary>
		public CardHandle UnitCardHandle { get { return m_UnitCardHandle; } }
		/// <summary>実行者</summary>
		public string ExecutorName { get { return m_ExecutorName; } }
		/// <summary>能力ID</summary>
		public int AbilityId { get { return m_AbilityId; } }
		/// <summary>持続期間</summary>
		public Ability_EffectSpan Span { get { return m_Span; } }
		/// <summary>パラメータ</summary>
		public int[] Param { get { return m_Param; } }

		/// <summary>
		/// Copies the parameters element by element into this object's own array, so the copy does
		/// not share m_Param with the source.
		/// </summary>
		public ServerBaseUnitSpEffect( ServerBaseUnitSpEffect src ) {
			m_Index				= src.m_Index;				// スペシャルエフェクトindex
			m_PlayerId			= src.m_PlayerId;			// 付与元プレイヤー
			m_UnitCardHandle	= src.m_UnitCardHandle;		// カードハンドルID
			m_ExecutorName		= src.m_ExecutorName;		// 付与元ユニットの名前
			m_AbilityId			= src.m_AbilityId;			// 能力ID（0=効果、7以上=能力）
			m_Span				= src.m_Span;				// 持続期間
			for( int i = 0; i < src.m_Param.Length; i++ ){
				m_Param[i]		= src.m_Param[ i ];
			}
		}
		/// <summary>
		/// Used by the ServerUnitInfo copy constructor to give the copied unit its own effect
		/// objects.
		/// </summary>
		public abstract ServerBaseUnitSpEffect DeepCopy();
	}
	#endregion
	#endregion
}
