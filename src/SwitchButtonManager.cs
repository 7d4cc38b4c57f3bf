/*
 * Turns two buttons into an on/off switch: Initialize seeds a ReactiveProperty, clicks set it, and
 * each value swaps both sprites and reports it to onChanged.
 */
using UniRx;

public class SwitchButtonManager : UnityEngine.MonoBehaviour
{
	[UnityEngine.SerializeField] UnityEngine.UI.Button onButton = null;
	[UnityEngine.SerializeField] UnityEngine.Sprite[] onButtonSprites = null;
	[UnityEngine.SerializeField] UnityEngine.UI.Button offButton = null;
	[UnityEngine.SerializeField] UnityEngine.Sprite[] offButtonSprites = null;

	private UniRx.ReactiveProperty<bool> isOn;

	public void Initialize(bool defaultValue, System.Action<bool> onChanged)
    {
		isOn = new UniRx.ReactiveProperty<bool>(defaultValue);

		this.onButton.OnClickAsObservable()
			.Subscribe(_ => { isOn.Value = true; })
			.AddTo(this);
		this.offButton.OnClickAsObservable()
			.Subscribe(_ => { isOn.Value = false; })
			.AddTo(this);

		// ReactiveProperty emits its current value on subscribe, so onChanged runs once with
		// defaultValue; clicking the already active button emits nothing.
		this.isOn.Subscribe(_isOn =>
		{
			onButton.image.sprite = _isOn ? onButtonSprites[0] : onButtonSprites[1];
			offButton.image.sprite = !_isOn ? offButtonSprites[0] : offButtonSprites[1];

			onChanged(_isOn);
		}).AddTo(this);
    }
}
