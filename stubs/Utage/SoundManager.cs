// Stand-in for Utage's SoundManager, the sound system interface the game's ADX2 system
// (Adx2LeSoundManagerSystem) fills, and the NotEditable inspector attribute.
using System;
using UnityEngine;

namespace Utage
{
	public interface SoundManagerSysytemInterface
	{
	}

	public class SoundManager : MonoBehaviour
	{
		public float BgmVolumeFilterOfPlayingVoice = 1f;

		/// <summary>The sound system that plays the scenario's sounds.</summary>
		public SoundManagerSysytemInterface System { get; set; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class NotEditableAttribute : Attribute
	{
	}
}
