// Stand-in for CRIWARE File System (CriFsBinder, CriFsUtility and its requests). Binding a CPK
// archive checks that the file is there and hands out a bind id; nothing is read from it. Web
// installs are not made here (no network): they end at once with an error.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class CriFsBinder
{
	private static uint s_LastBindId;
	private static readonly HashSet<uint> s_Bound = new HashSet<uint>();

	internal static uint Bind()
	{
		s_LastBindId++;
		s_Bound.Add(s_LastBindId);
		return s_LastBindId;
	}

	public static void Unbind(uint bindId)
	{
		s_Bound.Remove(bindId);
	}

	public void Dispose()
	{
	}
}

public class CriFsRequest
{
	public bool isDone { get; protected set; }
	public string error { get; protected set; }

	public IEnumerator WaitForDone(MonoBehaviour mb)
	{
		while (!isDone)
		{
			yield return null;
		}
	}
}

public class CriFsBindRequest : CriFsRequest
{
	public uint bindId { get; private set; }

	internal CriFsBindRequest(string path)
	{
		if (File.Exists(path))
		{
			bindId = CriFsBinder.Bind();
		}
		else
		{
			error = "file not found: " + path;
		}
		isDone = true;
	}
}

public class CriFsInstallRequest : CriFsRequest
{
	public float progress { get; private set; }

	internal CriFsInstallRequest(string url, string path)
	{
		error = "CriFsUtility.WebInstall: no network in this stand-in";
		isDone = true;
	}

	public void Stop()
	{
	}

	public void Dispose()
	{
	}
}

public static class CriFsUtility
{
	public static CriFsBindRequest BindCpk(CriFsBinder binder, string path)
	{
		return new CriFsBindRequest(path);
	}

	public static CriFsInstallRequest WebInstall(string url, string path, Action<CriFsRequest> doneDelegate)
	{
		CriFsInstallRequest request = new CriFsInstallRequest(url, path);
		if (doneDelegate != null) doneDelegate(request);
		return request;
	}
}
