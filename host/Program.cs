// Does the Unity player's part for the first scene: puts BOOT.BootSceneController on a GameObject,
// runs the frame loop, and ends when the next scene is requested (or after a bound of frames).
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	private const int MaxFrames = 3000;

	public static int Main()
	{
		string next = null;
		SceneManager.activeSceneChanged += (previous, scene) => next = scene.name;
		new GameObject("BootSceneController").AddComponent<BOOT.BootSceneController>();
		PlayerLoop.RunUntil(() => next != null, MaxFrames);
		if (next == null)
		{
			Console.WriteLine("No scene was requested within " + MaxFrames + " frames.");
			return 1;
		}
		Console.WriteLine("Next scene: " + next);
		return 0;
	}
}
