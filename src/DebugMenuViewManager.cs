/*
 * Shows the debug buttons and the debug menu when OnRightSwiped is called, and tracks whether a
 * single-touch or mouse press starts at the left screen edge.
 */
using System.Collections.Generic;
using UnityEngine;

public class DebugMenuViewManager : MonoBehaviour
{
	[SerializeField]
	private List<GameObject> m_Buttons = new List<GameObject>();
	DebugManager debugManager;

	bool isDrag;

	void Start () {

		debugManager = GetComponent<DebugManager> ();

	}

	void Update () {

		// A drag starts only when a press occurs within 20 pixels of the left edge, and ends when
		// the press is released.
		if ( ! isDrag && IsTouch() && GetPressPosX() < 20.0f ) {
			isDrag = true;
		}

		if ( isDrag && ! IsTouch() ) {
			isDrag = false;
		}
	}

	void OnRightSwiped() {
		ShowButtons ();
		debugManager.ShowDebugMenu ();
	}

	public void ShowButtons() {
		foreach (var item in m_Buttons) {
			item.SetActive (true);
		}
	}

	public void HideButtons() {
		foreach (var item in m_Buttons) {
			item.SetActive (false);
		}
	}

	private bool IsTouch() {
		return Input.touches.Length == 1 || Input.GetMouseButton(0);
	}

	private float GetPressPosX() {
		if (Input.touches.Length == 1) {
			return Input.GetTouch (0).position.x;
		} else {
			return Input.mousePosition.x;
		}
	}

}
