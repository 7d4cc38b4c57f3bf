/*
 * Chooses the option panel by the active scene. In a scene named exactly "battle" or "Battle", it
 * creates the battle prefab and initializes its BattleOptionController. Otherwise it uses the
 * normal prefab with NormalOptionController.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UniRx;
using DG.Tweening;
using General;

namespace Option
{
	public class OptionController : MonoBehaviour
	{
		[SerializeField]
		private GameObject normalOptionPrefab;
		[SerializeField]
		private GameObject battleOptionPrefab;

		public void Initialize()
		{
			var sceneName = SceneManager.GetActiveScene();
			if(sceneName.name == "battle" || sceneName.name == "Battle")
			{
				var option = this.gameObject.CreateAddChild(battleOptionPrefab, true);
				option.GetComponent<BattleOptionController>().Initialize();
			}
			else
			{
				var option = this.gameObject.CreateAddChild(normalOptionPrefab, true);
				option.GetComponent<NormalOptionController>().Initialize();
			}
		}
	}
}
