/*
 * Dialog whose OK button fades the screen out and, once the fade has finished, loads the PackOpen
 * scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using UnityEngine.UI;

namespace General
{
	public class DialogPresentInfo : CommonDialogBase
	{
		[SerializeField]
		private Button m_BtnOK;

		private void Start()
		{
			m_BtnOK.OnClickAsObservable().Subscribe(_ => StartCoroutine(GotoPackOpen())).AddTo(this);
		}

		private IEnumerator GotoPackOpen()
		{
			// フェードをかける
			SingletonMonoBehaviour<FadeManager>.Instance.SetColor(UnityEx.CreateColor(255, 255, 255, 0));
			SingletonMonoBehaviour<FadeManager>.Instance.FadeOut(0.2f, null);
			// Polled each frame so the scene load starts only after the fade has finished.
			while( SingletonMonoBehaviour<FadeManager>.Instance.IsFadeEnd() == false )
			{ yield return null; }

			SingletonMonoBehaviour<AssetLoader>.Instance.LoadScene("PackOpen", false).Subscribe().AddTo(this);
		}
	}
}
