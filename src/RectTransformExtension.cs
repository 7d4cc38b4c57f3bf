/*
 * Returns the index of a GameObject among a RectTransform's direct children by a linear scan, or
 * -1 when it is not a direct child.
 */
using UnityEngine;

public static class RectTransformExtension
{
    public static int GetChildIndex(this RectTransform rect, GameObject child)
    {
        for (var i = 0; i < rect.childCount; i++)
        {
            if (rect.GetChild(i).gameObject == child)
            {
                return i;
            }
        }
        return -1;
    }
}
