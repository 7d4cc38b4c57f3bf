/*
 * Drives the flick base with the mouse. A press that lands on this object's 2D collider starts
 * tracking, held frames report moves, and release ends the flick, all in screen pixels.
 */
using UnityEngine;

public class FlickDetectorInput : FlickDetectorBase
{
    /// <summary>
    /// When set, lets a hit object other than this one start tracking.
    /// </summary>
    private System.Predicate<GameObject> CompareObject;
    private bool isInputed = false;

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // The hit test uses world coordinates from the main camera, while the flick itself is
            // fed raw screen positions.
            Vector3 tapPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Collider2D collition2d = Physics2D.OverlapPoint(tapPoint);

            if (collition2d)
            {
                var obj = collition2d.transform.gameObject;
                var contains = false;
                if (CompareObject != null && CompareObject(obj)) { contains = true; }
                else if (gameObject == obj) { contains = true; }

                if (contains)
                {
                    onTouchBegan(Input.mousePosition);
                    isInputed = true;

                    Debug.Log("on touched:" + gameObject.name);
                }
            }
        }
        else if (isInputed && Input.GetMouseButton(0))
        {
            onTouchMoved(Input.mousePosition);
        }
        else if (isInputed && Input.GetMouseButtonUp(0))
        {
            onTouchEnded(Input.mousePosition);

            isInputed = false;
        }
        else
        {
            // Any frame with no press, hold or release clears tracking.
            isInputed = false;
        }
    }
}
