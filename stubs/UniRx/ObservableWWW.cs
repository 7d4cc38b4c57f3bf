// Stand-in for UniRx.ObservableWWW and WWWErrorException (UniRx, Unity plug-in). There is no network
// here: every request fails, on the next frame, with a WWWErrorException, as an unreachable host would.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
	public static class ObservableWWW
	{
		public static IObservable<WWW> GetWWW(string url, Dictionary<string, string> headers = null, IProgress<float> progress = null)
		{
			return Observable.TimerFrame(1).SelectMany(_ => Observable.Throw<WWW>(new WWWErrorException(null, "Cannot resolve destination host")));
		}
	}

	public class WWWErrorException : Exception
	{
		public WWWErrorException(WWW www, string errorMessage) : base(errorMessage)
		{
			RawErrorMessage = errorMessage;
		}

		public string RawErrorMessage { get; private set; }

		public override string ToString() { return RawErrorMessage; }
	}
}
