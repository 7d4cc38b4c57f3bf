/*
 * Whenever this object's activeSelf becomes true, moves its parent to the end of its siblings so
 * it draws above other UI; the check runs each frame until this component is destroyed.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;

public class TopMenuSetSibling : MonoBehaviour
{
    void Start ()
    {
        this.gameObject.ObserveEveryValueChanged(obj => obj.activeSelf)
            .Where(activeSelf => {
                bool TRUE = true;
                return activeSelf == TRUE; //  警告対策
              })
            .Subscribe(_ => {
                this.transform.parent.SetAsLastSibling();
              })
            .AddTo(this);
    }
}
