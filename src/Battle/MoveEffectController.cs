/*
 * Runs a three-phase traveling effect (start, move, hit), with one GameObject and one timing entry
 * per phase. Setup parents the three objects under this one, hides them all, and begins the first
 * phase whose timing data exists. The Start and Hit phases count down their time in Update, while
 * the Base phase is driven by the Move coroutine, which travels to the target and then advances.
 * Next skips phases with no data, and IsEnd turns true after the last phase. Only the current
 * phase's object is kept active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Battle
{
	/// <summary>
	/// 移動タイプエフェクトのクラス
	/// </summary>
	public class MoveEffectController : MonoBehaviour
	{
		private MoveEffectDefine.Timing m_State;
		private MoveEffectDefine.MoveEffectInfo m_Info;
		private Dictionary<MoveEffectDefine.Timing, GameObject> m_Effects = new Dictionary<MoveEffectDefine.Timing, GameObject>();
		private float m_Timer;
		private bool m_IsEnd;
		private Vector3 m_StartPos = new Vector3();
		private Vector3 m_TargetPos = new Vector3();

		/// <summary>
		/// Call once per instance: a second call throws because the timing keys are already in
		/// m_Effects.
		/// </summary>
		public void Setup( Vector3 startPos, Vector3 targetPos, MoveEffectDefine.MoveEffectInfo info, GameObject startEffect, GameObject moveEffect, GameObject hitEffect, AbilityInfo ability, Unit invokeUnit )
		{
			transform.position = startPos;
			m_StartPos = startPos;
			m_TargetPos = targetPos;

			m_Info = info;

			m_Effects.Add( MoveEffectDefine.Timing.Start, startEffect );
			m_Effects.Add( MoveEffectDefine.Timing.Base, moveEffect );
			m_Effects.Add( MoveEffectDefine.Timing.Hit, hitEffect );
			InitEffect( startEffect, startPos );
			InitEffect( moveEffect, startPos );
			InitEffect( hitEffect, targetPos );
			// Timing.Num matches no key, so this deactivates all three objects.
			SetActive( MoveEffectDefine.Timing.Num );
			m_IsEnd = false;

			// Begins at the first timing whose data exists, in the dictionary's enumeration order.
			foreach ( var data in m_Info.TimingData ) {
				if ( data.Value.IsExist() ) {
					Set( data.Key );
					break;
				}
			}
		}

		private void Update()
		{
			if ( m_IsEnd ) {
				return;
			}

			switch(m_State){
			case MoveEffectDefine.Timing.Start:
				m_Timer -= Time.deltaTime;
				if ( m_Timer <= 0 ) {
					Next();
				}
				break;
			// No countdown here; the Move coroutine calls Next when the travel finishes.
			case MoveEffectDefine.Timing.Base:
				// 移動して着弾したらPLAY_HITに
				break;
			case MoveEffectDefine.Timing.Hit:
				m_Timer -= Time.deltaTime;
				if ( m_Timer <= 0 ) {
					Next();
				}
				break;
			}
		}

		public bool IsEnd()
		{
			return m_IsEnd;
		}

		private void InitEffect( GameObject effect, Vector3 pos )
		{
			if ( effect != null ) {
				effect.transform.SetParent( transform );
				effect.transform.position = pos;
			}
		}

		private void Set( MoveEffectDefine.Timing timing )
		{
			switch(timing){
			case MoveEffectDefine.Timing.Start:
				// An existing Start or Hit timing needs a non-null object, because it is
				// dereferenced here.
				m_Effects[ timing ].transform.position = m_StartPos;
				break;
			case MoveEffectDefine.Timing.Base:
				StartCoroutine( Move() );
				break;
			case MoveEffectDefine.Timing.Hit:
				m_Effects[ timing ].transform.position = m_TargetPos;
				break;
			}

			m_State = timing;
			// For Base this value is also the travel duration that Move reads.
			m_Timer = m_Info.TimingData[ timing ].Time;
			SEManager<BattleSEManager.CueId>.Instance.PlayIfStop( m_Info.TimingData[ timing ].SE, null );
			SetActive( timing );
		}

		private void Next()
		{
			// Phases advance in enum order Start, Base, Hit, Num. For example, from Start with no
			// Base data the loop skips to Hit, and stepping past Hit reaches Num and ends the
			// effect.
			m_State++;
			if ( m_State >= MoveEffectDefine.Timing.Num ) {
				m_IsEnd = true;
			} else {
				while ( m_State < MoveEffectDefine.Timing.Num ) {
					if ( m_Info.TimingData[ m_State ].IsExist() ) {
						Set( m_State );
						break;
					}
					m_State++;
					if ( m_State >= MoveEffectDefine.Timing.Num ) {
						m_IsEnd = true;
						break;
					}
				}
			}
		}
		
		private void SetActive( MoveEffectDefine.Timing timing )
		{
			foreach ( var effect in m_Effects ) {
				if ( effect.Value != null ) {
					effect.Value.SetActive( effect.Key == timing );
				}
			}
		}

		private IEnumerator Move()
		{
			float TotalTime = m_Info.TimingData[ MoveEffectDefine.Timing.Base ].Time;
			var obj = m_Effects[ MoveEffectDefine.Timing.Base ];

			// 矢印なら移動前に回転
			switch ( m_Info.MoveType ) {
				case MoveEffectDefine.MoveType.Arrow:
					// Angle of the start-to-target direction in the XY plane; a target straight to
					// the right gives 0.
					float angle = Mathf.Atan2( m_TargetPos.y - m_StartPos.y, m_TargetPos.x - m_StartPos.x );
					obj.transform.rotation = Quaternion.Euler( 0, 0, angle * Mathf.Rad2Deg );
					// Subtracting 90° points the object's up axis, rather than its right axis, at
					// the target, so a target to the right ends at z = -90.
					obj.transform.eulerAngles += new Vector3( 0, 0, -90 );		// 回転方向合わせ
					break;
			}

			// 移動
			yield return StartCoroutine( TransformCoroutines.Move( obj.transform, m_TargetPos, TotalTime ) );

			Next();
		}
	}
}
// End of file
