// Stand-in for CRIWARE ADX2 (CriAtom, CriAtomEx, CriAtomCueSheet, CriAtomExAcb): the audio
// middleware's cue-sheet registry and category volumes. No sound data is read or played; a
// registered cue sheet answers for every cue asked of it.
using System.Collections.Generic;
using UnityEngine;

public class CriAtom : MonoBehaviour
{
	private static readonly Dictionary<string, CriAtomCueSheet> s_CueSheets = new Dictionary<string, CriAtomCueSheet>();
	private static readonly Dictionary<string, float> s_CategoryVolumes = new Dictionary<string, float>();

	/// <summary>Keeps the cue sheets already added when a new scene's CriAtom starts.</summary>
	public bool dontRemoveExistsCueSheet = false;

	/// <summary>Registers a cue sheet under its name; a name added twice keeps the first sheet.</summary>
	public static CriAtomCueSheet AddCueSheet(string name, string acbFile, string awbFile, CriFsBinder binder = null)
	{
		CriAtomCueSheet sheet;
		if (!s_CueSheets.TryGetValue(name, out sheet))
		{
			sheet = new CriAtomCueSheet(name, acbFile, awbFile);
			s_CueSheets.Add(name, sheet);
		}
		return sheet;
	}

	public static CriAtomCueSheet GetCueSheet(string name)
	{
		CriAtomCueSheet sheet;
		return name != null && s_CueSheets.TryGetValue(name, out sheet) ? sheet : null;
	}

	public static void RemoveCueSheet(string name)
	{
		CriAtomCueSheet sheet = GetCueSheet(name);
		if (sheet == null) return;
		sheet.acb = null;
		s_CueSheets.Remove(name);
	}

	public static void SetCategoryVolume(string name, float volume)
	{
		s_CategoryVolumes[name] = volume;
	}

	/// <summary>The volume last set for the category, 1 when none was set.</summary>
	public static float GetCategoryVolume(string name)
	{
		float volume;
		return s_CategoryVolumes.TryGetValue(name, out volume) ? volume : 1f;
	}
}

public class CriAtomCueSheet
{
	public string name;
	public string acbFile;
	public string awbFile;
	public CriAtomExAcb acb;

	public CriAtomCueSheet(string name, string acbFile, string awbFile)
	{
		this.name = name;
		this.acbFile = acbFile;
		this.awbFile = awbFile;
		this.acb = new CriAtomExAcb();
	}
}

/// <summary>A loaded ACB: with no sound data here it holds every cue asked for.</summary>
public class CriAtomExAcb
{
	public bool Exists(string cueName)
	{
		return !string.IsNullOrEmpty(cueName);
	}
}

public static class CriAtomEx
{
	public static void SetRandomSeed(uint seed)
	{
	}
}
