/*
 * On start, spawns a filter window prefab under the canvas and runs its coroutine Initialize,
 * opening the window once that completes. The Initialize callback logs whether the filter was
 * saved and destroys the window's GameObject.
 */
using DeckEdit;
using DeckFilter;
using UniRx;
using UnityEngine;

namespace DeckEdit
{
  public class DebugDeckFilterController : MonoBehaviour
  {
    [SerializeField]
    private Canvas m_Canvas;
    [SerializeField]
    private GameObject m_Prefab;

    private IDeckFilterWindowController IFilter;

    private void Start()
    {
      StartTestDeckFilter();
    }

    public void StartTestDeckFilter()
    {
      var go = UnityEx.CreateAddChild(m_Canvas.gameObject, m_Prefab);

      IFilter = go.GetComponent<IDeckFilterWindowController>();

      Observable.FromCoroutine( () => {
        return IFilter.Initialize(() => {
          Debug.Log("process end : save = " + IFilter.IsFilterSaved());
          Destroy(IFilter.GetGameObject());
        });
      })
      .StartAsCoroutine(_ => {
        IFilter.Open(null);
      });
    }
  }
}
