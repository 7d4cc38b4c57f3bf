/*
 * Checks that adding the boot scene's controller makes the active scene change to Title, with the
 * game data set to the production server.
 */
using General;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BootTests : Stage
{
	[Fact]
	public void BootRequestsTitleOnProductionServer()
	{
		string next = null;
		UnityEngine.Events.UnityAction<Scene, Scene> onChanged = (previous, scene) => next = scene.name;
		SceneManager.activeSceneChanged += onChanged;
		try
		{
			new GameObject("Boot").AddComponent<BOOT.BootSceneController>();
			Assert.True(PlayerLoop.RunUntil(() => next != null, 100));
			Assert.Equal("Title", next);
			Assert.Equal(GameDataManager.eServerEnvironmentType.PRODUCTION, GameDataManager.UseServer);
		}
		finally
		{
			// Unhooking the handler keeps it from catching scene changes in later tests.
			SceneManager.activeSceneChanged -= onChanged;
		}
	}
}
