/*
 * Exercises UniRx streams waiting on a flag: the Trigger button sets mTrigger, after which the
 * one-second interval logs Trigger A on its next tick and the two per-frame streams log B and C on
 * the next frame, each once. Read fetches a JSON file over WWW and logs its text or error.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using System;

public class debugIPv6 : MonoBehaviour
{
	private bool mTrigger;

	private void Start()
	{
        // SkipWhile drops values while mTrigger is false, and Take(1) completes the stream after
        // the first value that gets through.
        Observable.Interval(TimeSpan.FromSeconds(1))
			.SkipWhile( _ => mTrigger == false )
			.Take(1)
			.Subscribe( __ => {
			Debug.Log("Trigger A" );
		}).AddTo( this ); 

		this.UpdateAsObservable()
			.SkipWhile( _ => mTrigger == false )
			.Take(1)
			.Subscribe( __ => {
				Debug.Log("Trigger B" );
			}).AddTo( this ); 

		this.UpdateAsObservable()
			.SkipWhile( _ => mTrigger == false )
			.Take(1)
			.Subscribe( __ => {
				Debug.Log("Trigger C" );
			}).AddTo( this ); 
	}

	private void Update()
	{
	}

	private IEnumerator Read()
	{
		WWW www = new WWW("http://cdn.example/v1_06/redirect.json");

		yield return www;

		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.LogError(www.error);
		}
		else
		{
			Debug.LogWarning(www.text);
		}

		www.Dispose();
	}

	private void OnGUI()
	{
		if( GUI.Button(new Rect(100, 100, 400, 100), "Trigger" ) )
		{
			mTrigger = true;
		}
	}
}
