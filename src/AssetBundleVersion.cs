/*
 * Serializable holder for an ordered array of history strings.
 */
using System;
using UnityEngine;

[Serializable]
public class AssetBundleVersion
{
	/// <summary>
	/// Null until assigned or filled in by deserialization.
	/// </summary>
	public string[] history;
}
