/*
 * Scrollable dialog with a title. Initialize creates the given content prefab under the ScrollRect
 * and makes it the scroll content. It waits for the content's IOptionScrollSnapContent setup, and
 * only then enables the close button, which destroys the whole dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System.Collections;

namespace Option
{
    public class OptionScrollDialog : MonoBehaviour
    {
        [SerializeField]
        private Text title;
        [SerializeField]
        private ScrollRect scrollRect;
        [SerializeField]
        private Button closeButton;

        public IEnumerator Initialize(string title, GameObject content)
        {
            this.title.text = title;
            // The prefab needs both a RectTransform and an IOptionScrollSnapContent component.
            scrollRect.content = scrollRect.gameObject.CreateAddChild(content, false).GetComponent<RectTransform>();
            yield return StartCoroutine (scrollRect.content.GetComponent<IOptionScrollSnapContent>().Initialize ());
            closeButton.OnClickAsObservable().Subscribe(_ =>
            {
                Destroy(gameObject);

            }).AddTo(this);
            yield break;
        }
    }
}
