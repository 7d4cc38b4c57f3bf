/*
 * Debug panel for choosing one of five units and sending test edits to it. Awake wires the unit
 * buttons to Select and selects unit 0. SetCallBack then binds the on/off buttons of four groups
 * (activate, attack, BP, base BP). Each group's clicks pass the currently selected unit index plus
 * a flag or a ±1000 amount to the matching callback. Selection is shown by dimming every
 * unselected unit button.
 */
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine;

namespace Battle.Dbg
{
	public class DebugUnitList : MonoBehaviour
	{
		// 定数
		private static readonly string ObjPath_ButtonUnit = "ListArea/ButtonUnit";

		private static readonly string ObjPath_Activate = "Activate/";
		private static readonly string ObjPath_Attack   = "Attack/";
		private static readonly string ObjPath_Bp       = "Bp/";
		private static readonly string ObjPath_BaseBp   = "BaseBp/";
		private static readonly string[] ObjPath_BoolButton = {
			"ButtonOn",
			"ButtonOff",
		};

		// メンバ
		private UnityAction<int, bool> m_OnActivate;
		private UnityAction<int, bool> m_OnAttack;
		private UnityAction<int, int> m_OnBp;
		private UnityAction<int, int> m_OnBaseBp;
		private int m_UnitIndex;
		private List<Image> m_UnitButtons = new List<Image>();

		private void Awake()
		{
			// Children are named ButtonUnit1 to ButtonUnit5 under ListArea, so i + 1 maps the
			// 0-based index to the 1-based name.
			for ( int i = 0; i < 5; ++i ) {
				var img = transform.FindChild( ObjPath_ButtonUnit + ( i + 1 ) ).GetComponent<Image>();
				// A per-iteration copy is needed because the lambdas would otherwise share the
				// loop variable, and every button would select 5 after the loop.
				int index = i;
				img.GetComponent<Button>().onClick.AddListener( () =>
				{
					Select( index );
				} );
				m_UnitButtons.Add( img );
			}
			Init();
		}

		/// <summary>
		/// Needs the child buttons found by path. Removing existing listeners first lets this be
		/// called again to replace callbacks without stacking them.
		/// </summary>
		public void SetCallBack( UnityAction<int, bool> activate, UnityAction<int, bool> attack, UnityAction<int, int> bp, UnityAction<int, int> basebp )
		{
			m_OnActivate = activate;
			m_OnAttack   = attack;
			m_OnBp       = bp;
			m_OnBaseBp   = basebp;

			int boolMax = 2;
			for ( int i = 0; i < boolMax; ++i ) {
				var btn = transform.FindChild( ObjPath_Activate + ObjPath_BoolButton[ i ] ).GetComponent<Button>();
				btn.onClick.RemoveAllListeners();

				// ButtonOn (index 0) passes true and ButtonOff (index 1) passes false.
				bool isDone = ( i == 0 ) ? true : false;
				btn.onClick.AddListener( () =>
				{
					// m_UnitIndex is read at click time, so the call targets whichever unit is
					// selected then.
					m_OnActivate( m_UnitIndex, isDone );
				} );
			}

			for ( int i = 0; i < boolMax; ++i ) {
				var btn = transform.FindChild( ObjPath_Attack + ObjPath_BoolButton[ i ] ).GetComponent<Button>();
				btn.onClick.RemoveAllListeners();

				bool isDone = ( i == 0 ) ? true : false;
				btn.onClick.AddListener( () =>
				{
					m_OnAttack( m_UnitIndex, isDone );
				} );
			}

			for ( int i = 0; i < boolMax; ++i ) {
				var btn = transform.FindChild( ObjPath_Bp + ObjPath_BoolButton[ i ] ).GetComponent<Button>();
				btn.onClick.RemoveAllListeners();

				// ButtonOn adds 1000 BP and ButtonOff subtracts 1000.
				int addBp = ( i == 0 ) ? 1000 : -1000;
				btn.onClick.AddListener( () =>
				{
					m_OnBp( m_UnitIndex, addBp );
				} );
			}

			for ( int i = 0; i < boolMax; ++i ) {
				var btn = transform.FindChild( ObjPath_BaseBp + ObjPath_BoolButton[ i ] ).GetComponent<Button>();
				btn.onClick.RemoveAllListeners();

				int addBaseBp = ( i == 0 ) ? 1000 : -1000;
				btn.onClick.AddListener( () =>
				{
					m_OnBaseBp( m_UnitIndex, addBaseBp );
				} );
			}
		}

		public void Init()
		{
			Select( 0 );
		}

		private void Select( int id )
		{
			m_UnitIndex = id;

			for ( int i = 0; i < m_UnitButtons.Count; ++i ) {
				var color = m_UnitButtons[ i ].color;
				// The selected button is fully opaque and the rest are at half alpha.
				color.a = ( m_UnitIndex == i ) ? 1.0f : 0.5f;
				m_UnitButtons[ i ].color = color;
			}
		}
	}
}
