/*
 * Tracks a joker gauge during a battle: the gauge fills through time-based and damage-based
 * increments, and a single draw is allowed once it equals its maximum, after which it empties and
 * stops filling. Initialize loads gauge rates from JokerCardInfoDB unless SetGaugeUpFix was called
 * first with a value other than -1, in which case a flat per-call increment is kept. Additive
 * increases go through IncreaseJokerPower, which clamps to the maximum so the exact-equality test
 * behind DrawCheck can succeed.
 */
using System;
using General;

namespace Battle.Server
{
	[Serializable]
	public class ServerJokerInfo
	{
		public ServerJokerInfo ()
		{
			m_JokerID = 1;
			m_CustomID = 0;
			SetJokerLv(1);
			m_IsDraw = false;
			m_JokerPower = 0.0f;
			m_JokerPowerMax = 100.0f;
			m_JokerGaugeUpMaxVal = 0.0f;
			m_JokerGaugeUpInterval = 0.0f;
			m_JokerGaugeUpMaxTime = 0.0f;
			m_JokerGaugeUpFixVal = 0.0f;
			m_JokerGaugeUpLifeDmgVal = 0.0f;
			m_JokerGaugeUpLvRate = 0.0f;
			m_IsJokerGaugeUpFix = false;
		}
		
		/// <summary>
		/// Copies every field, including the draw flag and current gauge, so the copy continues
		/// from the same gauge state.
		/// </summary>
		public ServerJokerInfo (ServerJokerInfo src)
		{
			m_JokerID = src.m_JokerID;
			m_CustomID = src.m_CustomID;
			m_JokerLv = src.m_JokerLv;
			m_IsDraw = src.m_IsDraw;
			m_JokerPower = src.m_JokerPower;
			m_JokerPowerMax = src.m_JokerPowerMax;
			m_JokerGaugeUpMaxVal = src.m_JokerGaugeUpMaxVal;
			m_JokerGaugeUpInterval = src.m_JokerGaugeUpInterval;
			m_JokerGaugeUpMaxTime = src.m_JokerGaugeUpMaxTime;
			m_JokerGaugeUpFixVal = src.m_JokerGaugeUpFixVal;
			m_JokerGaugeUpLifeDmgVal = src.m_JokerGaugeUpLifeDmgVal;
			m_JokerGaugeUpLvRate = src.m_JokerGaugeUpLvRate;
			m_IsJokerGaugeUpFix = src.m_IsJokerGaugeUpFix;
		}

		//
		// Call By Server.
		//
		public void SetJokerID (int value) { m_JokerID = value; }
		public int JokerID { get { return m_JokerID; } }
		
		public void SetCustomID (int value) { m_CustomID = value; }
		public int CustomID { get { return m_CustomID; } }

		/// <summary>
		/// Clamps to 1..10, which keeps m_JokerLv - 1 a valid index from 0 to 9 into the level-rate
		/// table read by Initialize and DebugChangeJokerLv; for example 0 becomes 1 and 12 becomes
		/// 10.
		/// </summary>
		public void SetJokerLv (int value) { m_JokerLv = Math.Max(1, Math.Min(10, value)); }
		public int JokerLv { get { return m_JokerLv; } }

		public bool IsDraw { get { return m_IsDraw; } }
	
		public void SetJokerPower (float value) { m_JokerPower = value; }
		public float JokerPower { get { return m_JokerPower; } }
		
		public void SetJokerPowerMax (float value) { m_JokerPowerMax = value; }
		public float JokerPowerMax { get { return m_JokerPowerMax; } }

		//
		// Gauge Up の固定値を設定する.
		// ※初期化時に、 JokerID に合ったステータスではなく、固定値を設定したい場合に使用する。
		//
		public void SetGaugeUpFix (float fix, float max)
		{
			// Passing -1 as fix zeroes the rate fields but leaves them unflagged, so a later
			// Initialize reloads them from the database; any other value survives Initialize. With
			// max time and max value zeroed, IncreaseJokerGaugeTime then adds exactly fix for any
			// non-negative time.
			m_IsJokerGaugeUpFix = (fix != -1.0f);
			m_JokerGaugeUpFixVal = fix;
			m_JokerPowerMax = max;
			m_JokerGaugeUpMaxVal = 0;
			m_JokerGaugeUpInterval = 0;
			m_JokerGaugeUpMaxTime = 0;
			m_JokerGaugeUpLifeDmgVal = 0;
			m_JokerGaugeUpLvRate = 0;
		}

		public void Initialize (int jokerId, int customId, int lv)
		{
			var customInfo = JokerCardInfoDB.GetCustomInfo(jokerId, customId);
			m_JokerID = jokerId;
			m_CustomID = customId;
			SetJokerLv(lv);
			
			if (!m_IsJokerGaugeUpFix)
			{
				// Not Fix.
				m_JokerGaugeUpMaxVal = customInfo.JokerGaugeUpMaxVal;
				m_JokerGaugeUpInterval = customInfo.JokerGaugeUpInterval;
			
				m_JokerGaugeUpMaxTime = customInfo.JokerGaugeUpMaxTime;
			
				m_JokerGaugeUpFixVal = customInfo.JokerGaugeUpFixVal;
				m_JokerGaugeUpLifeDmgVal = customInfo.JokerGaugeUpLifeDmgVal;
			
				m_JokerGaugeUpLvRate = customInfo.JokerGaugeUpLvRate[m_JokerLv - 1];
			}
		}

		public bool DrawCheck ()
		{
			// Drawing needs both a full gauge and no earlier draw; within this class only
			// DebugDrawReset clears m_IsDraw, so otherwise at most one draw happens.
			if (!CheckGaugeIsMax()) { return false; }
			if (m_IsDraw) { return false; }

			return true;
		}
		
		public void Draw ()
		{
			m_IsDraw = true;
			m_JokerPower = 0.0f;
		}

		public void DebugDrawReset ()
		{
			m_IsDraw = false;
		}

		//
		// ゲージ加減算
		//
		public void IncreaseJokerGaugeTime (int time)
		{
			float tempVal = 0.0f;
			if (time >= m_JokerGaugeUpMaxTime)
			{
				tempVal = m_JokerGaugeUpMaxVal;
			}
			else
			{
				// Steps down from the full value in equal slices. Example: max time 30, interval
				// 10, max value 9 gives level 3; time 25 fails i=0 (needs 30) and passes i=1
				// (needs 20), giving 9 - 9*1/3 = 6; time 15 gives 3; time 5 matches no step and
				// adds only the fixed value.
				int level = (int)(m_JokerGaugeUpMaxTime / m_JokerGaugeUpInterval);
				for (int i = 0; i < level; i++)
				{
					if (time >= m_JokerGaugeUpMaxTime - (m_JokerGaugeUpInterval * i))
					{
						tempVal = m_JokerGaugeUpMaxVal - (m_JokerGaugeUpMaxVal * ((float)i / (float)level));
						break;
					}
				}
			}

			tempVal *= m_JokerGaugeUpLvRate;
			tempVal += m_JokerGaugeUpFixVal;
			
			IncreaseJokerPower(tempVal);
		}

		public void IncreaseJokerGaugeDamage (int damage)
		{
			IncreaseJokerPower(m_JokerGaugeUpLifeDmgVal * (float)damage);
		}

		public void IncreaseJokerGaugeDamagePercent (float damagePer)
		{
			// Unlike the additive paths this scales the gauge, ignores the draw flag and clamps to
			// 0..max; a factor of 0.5 halves it and 2 can fill it.
			m_JokerPower = Math.Min(m_JokerPowerMax, m_JokerPower * damagePer);
			m_JokerPower = Math.Max(0.0f, m_JokerPower);
		}

		//
		// ゲージ増加
		//
		private void IncreaseJokerPower (float value)
		{
			if (!m_IsDraw)
			{ m_JokerPower = Math.Min(m_JokerPowerMax, (m_JokerPower + value)); }
		}

		//
		// ゲージが最大値か.
		//
		private bool CheckGaugeIsMax ()
		{
			return m_JokerPower == m_JokerPowerMax;
		}

		//
		// カード見本Serverデータをいじる用.
		//
		public void AddJokerId (int value)
		{
			// Steps the id and clamps it to 1..7, so repeated calls stop at either end.
			m_JokerID += value;
			if (m_JokerID < 1) { m_JokerID = 1; }
			else if (m_JokerID > 7)
			{ m_JokerID = 7; }
		}

		public void AddCustomId (int value)
		{
			m_CustomID += value;
			if (m_CustomID < 0) { m_CustomID = 0; }
			else if (m_CustomID > 3) { m_CustomID = 3; }
		}

		public void DebugChangeJokerLv (int lv)
		{
			var customInfo = JokerCardInfoDB.GetCustomInfo(m_JokerID, m_CustomID);
			SetJokerLv(lv);
			m_JokerGaugeUpLvRate = customInfo.JokerGaugeUpLvRate[m_JokerLv - 1];
		}

		private int m_JokerID;
		private int m_CustomID;
		private int m_JokerLv;
		private bool m_IsDraw;
		private float m_JokerPower;
		private float m_JokerPowerMax;
		private float m_JokerGaugeUpMaxVal;
		private float m_JokerGaugeUpInterval;
		private float m_JokerGaugeUpMaxTime;
		private float m_JokerGaugeUpFixVal;
		private float m_JokerGaugeUpLifeDmgVal;
		private float m_JokerGaugeUpLvRate;
		private bool m_IsJokerGaugeUpFix;
	}
}
