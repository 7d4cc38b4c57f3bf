/*
 * Creates and reuses one tutorial cursor object per TutorialResource.ERes value, plus a separate
 * pointer object. Each is instantiated from ResourceManager on first use and is only activated or
 * deactivated after that. The overloads that take a root either reparent the cursor under the root
 * or leave it here and make it follow the root through SyncRectTransform and SyncObjectActiveSelf.
 * Every overload finishes in the single-argument Play, which activates the object and hides any
 * TutorialCursorAreaInRange on this controller's own GameObject. Hide deactivates every created
 * cursor and the pointer, and disables every recorded sync component.
 */
namespace Battle
{
	using System;
	using System. Collections. Generic;
	using UnityEngine;

	public class TutorialCursorController : MonoBehaviour
	{
		/// <summary>
		/// Holds one entry per enum value, which stays null until the first Play creates the
		/// object. Objects are never removed, so Hide followed by Play reuses the same instance.
		/// </summary>
		private Dictionary<TutorialResource.ERes, GameObject> m_Objects = new Dictionary<TutorialResource.ERes, GameObject>();
		private List < SyncObjectActiveSelf > m_SyncComponents = new List < SyncObjectActiveSelf >();

		private GameObject m_Pointer;

		private void Awake()
		{
			// The keys are the integers 0 to count-1 cast to the enum, so indexing with any other
			// value throws KeyNotFoundException.
			int count = Enum. GetNames( typeof( TutorialResource.ERes)). Length;
			for ( int i = 0; i < count; i++)
			{
				m_Objects. Add(( TutorialResource.ERes) i, null);
			}
		}

		public void Pointer( Vector3 pos, Vector3 rotate)
		{
			if ( m_Pointer == null)
			{
				m_Pointer = CreatePointerObject();
			}

			m_Pointer. SetActive( true);
			var rect = m_Pointer. SafeGetComponent < RectTransform>();
			rect. anchoredPosition = pos;
			// Resetting to identity first makes the rotation absolute instead of adding to the
			// previous call's rotation.
			rect. transform. rotation = Quaternion. identity;
			rect. transform. Rotate( rotate. x, rotate. y, rotate. z);
		}

		public void Play( TutorialResource.ERes t)
		{
			if ( m_Objects[t] == null)
			{
				m_Objects[t] = CreateObject(t);
			}

			m_Objects[t]. SetActive( true);

			// This looks on the controller's own GameObject, not on the cursor object that was
			// just activated.
			var armTutorial = GetComponent<TutorialCursorAreaInRange>();
			if( armTutorial != null)
			{
				armTutorial.Hide();
			}
		}

		public void Play( TutorialResource.ERes t, Vector3 pos)
		{
			if ( m_Objects[t] == null)
			{
				m_Objects[t] = CreateObject( t);
			}

			var rect = m_Objects[t]. SafeGetComponent < RectTransform>();
			rect. anchoredPosition = pos;

			Play( t);
		}
		
		public void Play( TutorialResource.ERes t, GameObject root, bool isSetParent)
		{
			if ( m_Objects[t] == null)
			{
				// isSetParent is left at its default false, so the object is always created under
				// this controller and root only matters in the steps below.
				m_Objects[t] = CreateObject( t, root);
			}

			if ( isSetParent)
			{
				m_Objects[t]. transform. SetParent( root. transform);
			}
			else
			{
				// Without reparenting, the cursor stays under this controller and follows the
				// root's position, scale and active state.
				SyncSetting( m_Objects[t], root);
			}

			if ( !isSetParent)
			{
				// These values take effect only on the non-reparented path, giving the synced copy
				// unit scale and no local offset.
				m_Objects[t]. transform. localScale = Vector3. one;
				m_Objects[t]. transform. localPosition = Vector3. zero;
			}

			var arrow = m_Objects[t]. GetComponentInChildren < TutorialArrow>( true);
			if ( arrow != null)
			{
				arrow. SetActive( true);
				// The arrow is given no target and zero world rotation, whereas the overload with
				// a target passes it to Set and leaves the rotation as it is.
				arrow. Set( null);
				arrow. transform. eulerAngles = new Vector3( 0.0f, 0.0f, 0.0f);
			}

			Play( t);
		}

		public void Play( TutorialResource.ERes t, GameObject root, GameObject target, bool isSetParent)
		{
			if ( m_Objects[t] == null)
			{
				m_Objects[t] = CreateObject( t, root);
			}

			if ( isSetParent)
			{
				m_Objects[t]. transform. SetParent( root. transform);
			}
			else
			{
				SyncSetting( m_Objects[t], root);
			}

			if ( !isSetParent)
			{
				m_Objects[t]. transform. localScale = Vector3. one;
				m_Objects[t]. transform. localPosition = Vector3. zero;
			}

			var arrow = m_Objects[t]. GetComponentInChildren < TutorialArrow>( true);
			if ( arrow != null)
			{
				arrow. SetActive( true);
				arrow. Set( target);
			}

			Play( t);
		}

		private void SyncSetting( GameObject obj, GameObject root)
		{
			var sync = obj. GetComponent < SyncRectTransform>();
			if ( sync == null)
			{
				sync = obj. AddComponent < SyncRectTransform>();
			}
			sync. SetTarget( root. GetComponent < RectTransform>());
			sync. SetPosition( true);
			sync. SetScale( true);

			// The SyncObjectActiveSelf lives on the root, not on the cursor, so the list below is
			// how Hide finds it later.
			var asa = root. GetComponent < SyncObjectActiveSelf>();
			if ( asa == null)
			{
				asa = root. AddComponent < SyncObjectActiveSelf>();
			}
			// The Contains check keeps a root that is reused across Play calls from being listed
			// twice.
			if ( !m_SyncComponents. Contains( asa))
			{
				m_SyncComponents. Add( asa);
			}
			asa. SetTarget( obj);
			asa. enabled = true;
		}

		public void SetRangeTarget( TutorialResource.ERes t, RectTransform target, TutorialResource.ERes arrowCursor)
		{
			// The cursor must already exist from an earlier Play, because this method does not
			// create it.
			if ( m_Objects[t] == null)
			{
				Debug.Log( "カーソルが無い:" + t);
				return;
			}

			var cursor = m_Objects[t]. SafeGetComponent < TutorialCursorAreaInRange>();
			if ( cursor != null)
			{
				// m_Objects[arrowCursor] is null if that cursor was never played; in that case the
				// range cursor runs without an arrow.
				cursor. SetRangeTarget( target, m_Objects[arrowCursor]);
			}
		}

		public void Hide()
		{
			foreach ( var obj in m_Objects)
			{
				if ( obj. Value != null)
				{
					obj. Value. SetActive( false);

					var texat = obj. Value. GetComponent < TutorialCursorAreaInRange>();
					if ( texat != null)
					{
						texat. Hide();
					}

					// This disables only a SyncObjectActiveSelf on the cursor itself; the ones
					// added to roots are handled by the next loop.
					var asa = obj. Value. GetComponent < SyncObjectActiveSelf>();
					if ( asa != null)
					{
						asa. enabled =false;
					}
				}
			}

			foreach ( var sync in m_SyncComponents)
			{
				if ( sync != null)
				{
					sync. enabled = false;
				}
			}

			if ( m_Pointer != null)
			{
				m_Pointer. SetActive( false);
			}
		}

		private GameObject CreatePointerObject()
		{
			return gameObject. CreateAddChild( ResourceManager < TutorialResource.ERes, GameObject>. Get( TutorialResource.ERes. Pointer));
		}

		private GameObject CreateObject( TutorialResource.ERes t, GameObject root = null, bool isSetParent = false)
		{
			// Only when a root is given and isSetParent is true is the new object created under
			// the root.
			var parent = root == null || !isSetParent ? gameObject : root;
			return parent. CreateAddChild( ResourceManager < TutorialResource.ERes, GameObject>. Get( t));
		}
	}
}
