/*
 * Wires the attached Button so that each click destroys any dialog it opened before, creates a new
 * friend search dialog under this object's grandparent, and initializes it with no callbacks and
 * the mask flag on. Initialize subscribes the click handler, so it must be called before clicks
 * have any effect.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Friend
{
	public class FriendSearchButton : MonoBehaviour
	{
		[SerializeField]
		private GameObject friendSearchDialogPrefab = null;

		private GameObject dialogObject = null;

		public void Initialize()
		{
			GetComponent<Button>()
				.OnClickAsObservable()
				.Subscribe( _ =>
					{
						if (null != dialogObject){
							Destroy (dialogObject);
						}
						this.dialogObject = this.gameObject.transform.parent.parent.gameObject.CreateAddChild (this.friendSearchDialogPrefab,true);
						FriendSearchDialog dialog = this.dialogObject.GetComponent<FriendSearchDialog> ();
						dialog.Initialize (null, null, null, true);
					})
				.AddTo( this );
		}
	}
}
