/*
 * Sets up a paging scroll. The content prefab is created and awaited until its page list is
 * filled. verticalPages is set to one less than that count, so five entries give 4, before the
 * parameterless Initialize runs.
 */
using System.Collections;
using UnityEngine;

public class OptionScrollSnap : ScrollSnap
{
    public IEnumerator Initialize(GameObject content)
    {
        var contentObj = gameObject.CreateAddChild (content, true);
        this.content = contentObj.GetComponent<RectTransform> ();
        yield return StartCoroutine (contentObj.GetComponent<IOptionScrollSnapContent>().Initialize ());
        verticalPages = contentObj.GetComponent<IOptionScrollSnapContent> ().Contens.Count - 1;
        this.Initialize ();
        yield break;
    }
}
