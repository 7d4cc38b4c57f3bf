// Stand-in for UniRx.ObservableWWW and WWWErrorException (UniRx, Unity plug-in). There is no network
// here: a request is answered on the next frame by the WWW stand-in (the asset download server
// stand-in's files); one it fails ends in a WWWErrorException.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
	public static class ObservableWWW
	{
		public static IObservable<WWW> GetWWW(string url, Dictionary<string, string> headers = null, IProgress<float> progress = null)
		{
			return Observable.TimerFrame(1).SelectMany(_ =>
			{
				WWW www = new WWW(url);
				return www.error == null ? Observable.Return(www) : Observable.Throw<WWW>(new WWWErrorException(www, www.error));
			});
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
