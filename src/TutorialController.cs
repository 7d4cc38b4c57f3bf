/*
 * Singleton front for tutorial steps: it shows Actis dialogue, an image and cursors, and tracks
 * whether the current dialogue step is done. SetActis closes the operation window, turns on the
 * touch area and clears the end flag. OnTouch, or an empty text without a touch area, ends the
 * step: it hides Actis, clearing its window if requested, and sets IsEnd. The cursor calls pass
 * straight through to the cursor controller.
 */
using UnityEngine;

using General;
using Battle;

public class TutorialController : SingletonMonoBehaviour<TutorialController>
{
	// 初期化
	protected override void Init()
	{
		m_Actis = transform.FindChild(ObjPath_Actis).GetComponent<TutorialActis>();
		m_Image = transform.FindChild(ObjPath_Image).GetComponent<UnityEngine.UI.Image>();
		m_TouchArea = transform.FindChild(ObjPath_TouchArea).gameObject;
		m_Cursor = transform.FindChild(ObjPath_Objects).GetComponent<TutorialCursorController>();
	}

	#region Const
	private static readonly string ObjPath_Actis = "ActisWindow";
	private static readonly string ObjPath_Image = "Image";
	private static readonly string ObjPath_TouchArea = "TouchArea";
	private static readonly string ObjPath_Objects = "Objects";
	#endregion

	#region Member
	private TutorialActis m_Actis;

	private UnityEngine.UI.Image m_Image;

	private GameObject m_TouchArea;

	private TutorialCursorController m_Cursor;

	private bool m_IsEnd;
	/// <summary>
	/// Stored by SetActis so that End later hides Actis with the same clear choice.
	/// </summary>
	private bool m_IsClaer;
	#endregion

	#region Member Func
	// 終了しているかどうか
	public bool IsEnd()
	{
		return m_IsEnd;
	}

	// actis出す
	public void SetActis(string text, bool isClear, bool isTouchArea = false, UnityEngine.Events.UnityAction callBack = null)
	{
		var ope = OperationControllerBase.Instance;
		ope.CloseWindow(true);

		m_TouchArea.SetActive(true);

		m_IsEnd = false;
		m_IsClaer = isClear;
		
		// Empty text with isTouchArea true leaves the step open until OnTouch ends it.
		if( text != string.Empty )
		{
			m_Actis.Play(text, m_IsClaer, callBack);
		}
		else if( isTouchArea == false )
		{
			End();
		}
	}

	// タッチ時
	public void OnTouch()
	{
		End();
	}

	// ポインター用
	public void SetPointer(Vector3 pos, Vector3 rotate)
	{
		m_Cursor.Pointer(pos, rotate);
	}

	public void SetCursor(TutorialResource.ERes t)
	{
		m_Cursor.Play(t);
	}

	public void SetCursor(TutorialResource.ERes t, Vector3 pos)
	{
		m_Cursor.Play(t, pos);
	}

	public void SetCursorTracking(TutorialResource.ERes t, GameObject root, bool isSetParent = false)
	{
		m_Cursor.Play ( t, root, isSetParent );
	}

	public void SetCursorTrackingArrow(TutorialResource.ERes t, GameObject root, GameObject target, bool isSetParent = false)
	{
		m_Cursor.Play ( t, root, target, isSetParent );
	}

	public void SetRangeTarget(TutorialResource.ERes t, RectTransform target, TutorialResource.ERes arrowCursor)
	{
		m_Cursor.SetRangeTarget(t, target, arrowCursor);
	}

	public void HideCursor()
	{
		m_Cursor.Hide();
	}

	public void SetImage(Sprite sprite)
	{
		m_Image.sprite = sprite;

		m_Image.gameObject.SetActive( true );
	}

	public void HideImage()
	{
		m_Image.gameObject.SetActive( false );
	}

	private void End()
	{
		m_Actis.Hide(m_IsClaer);
		m_TouchArea.SetActive(false);

		m_IsEnd = true;
	}
	#endregion
}
