/*
 * Each time this object becomes active, it moves itself to the deck cell given by the tutorial
 * manager's PosIndex, with three cells per row; a negative index leaves it where it is.
 */
using UnityEngine;
using UniRx;

namespace DeckSelect
{
	public class DeckSelectTutorialObject : MonoBehaviour
	{
		void Start()
		{
			this.gameObject.ObserveEveryValueChanged(obj => obj.activeSelf)
			.Where(activeSelf => activeSelf == true)
				.Subscribe(_ =>
				{
					// ローカル座標を調節します。
					var posIndex = DeckSelectTutorialManager.Instance.PosIndex;
					if (0 <= posIndex)
					{
						var localPos = this.transform.localPosition;
						// For example, PosIndex 4 gives column 1 and row 1, so x becomes one cell
						// width and y becomes minus one cell height.
						localPos.x = DeckSelectDefine.DECK_CELL_WIDTH * (posIndex % 3);
						localPos.y = DeckSelectDefine.DECK_CELL_HEIGHT * -(posIndex / 3);
						this.transform.localPosition = localPos;
					}
				}).AddTo(this);
		}
	}
}
