/*
 * Builds the battle background asynchronously. Init starts a coroutine that loads a stage prefab
 * chosen by id, waits for the stage resource set, then instantiates both players' fields, a grid
 * light and two stage variants under this object. The variants sit under separate First and Second
 * roots, and SetColor switches which one is active; loading ends with First shown. IsLoadEnd
 * becomes true only after every step has finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UniRx;

namespace Battle
{
	public class BackGroundController : MonoBehaviour
	{
		static readonly string ResPath_AssetName = "Prefabs/Battle/Stages/StageResources0{0}.prefab.asset";
		static readonly string ResPath_PrefabName = "StageResources0{0}";

		static readonly string kSuffixFirst = "First";
		static readonly string kSuffixSecond = "Second";

		/// <summary> フィールド背後に表示するグリッドライト </summary>
		[SerializeField]
		private GameObject m_GridLight;

		private GameObject m_first;
		private GameObject m_second;

		// 外部から参照する用
		private bool m_IsLoadEnd;
		public bool IsLoadEnd { get { return m_IsLoadEnd; } }

		public void Init(int id)
		{
			StartCoroutine(Load(id));
		}

		IEnumerator Load(int id)
		{
			m_IsLoadEnd = false;

			// For id 3 the names are "prefabs/battle/stages/stageresources03.prefab.asset" and
			// "stageresources03"; for id 12 the fixed 0 still precedes the id, giving
			// "stageresources012".
			string asset = string.Format(ResPath_AssetName, id).ToLower();
			string prefab = string.Format(ResPath_PrefabName, id).ToLower();
			yield return SingletonMonoBehaviour<AssetLoader>.Instance.GetAsset<GameObject>(asset, prefab)
				.StartAsCoroutine(res =>
				{
					// Parenting with SetParent(Transform) keeps the instance's world position.
					var newGo = Instantiate(res);
					newGo.transform.SetParent(this.transform);
				});

			yield return StartCoroutine(
				ResourceManager<StageResources.ERes, GameObject>.Instance.Load(
					() => { }
				)
			);

			// The steps below read from the resource set, so they must follow the wait above.
			InitializePlayerField();

			InitializeFieldEffect();

			InitializeStage();

			SetColor(Turn.First);

			m_IsLoadEnd = true;
		}

		private void InitializePlayerField()
		{
			bool isMyTurnFirst = SingletonMonoBehaviour<BattleContext>.Instance.UserDataSelf.IsMyTurn(Turn.First);

			// The local player always gets a Self field and the other player an Opponent field.
			// The suffixes are opposite: moving first gives SelfField_First with
			// OpponentField_Second.
			if (isMyTurnFirst)
			{
				Instantiate(this.transform, ResourceManager<StageResources.ERes, GameObject>.Get(StageResources.ERes.SelfField_First));
			}
			else
			{
				Instantiate(this.transform, ResourceManager<StageResources.ERes, GameObject>.Get(StageResources.ERes.SelfField_Second));
			}

			if (isMyTurnFirst)
			{
				Instantiate(this.transform, ResourceManager<StageResources.ERes, GameObject>.Get(StageResources.ERes.OpponentField_Second));
			}
			else
			{
				Instantiate(this.transform, ResourceManager<StageResources.ERes, GameObject>.Get(StageResources.ERes.OpponentField_First));
			}
		}

		private void InitializeFieldEffect()
		{
			Instantiate(this.transform, m_GridLight);
		}

		/// <summary>
		/// ステージ生成.
		/// </summary>
		private void InitializeStage()
		{
            System.Func<string, GameObject> createRoot = (name) =>
            {
                var go = new GameObject(name);
                go.transform.SetParent(this.gameObject.transform, false);
                return go;
            };

			m_first = createRoot(kSuffixFirst);
			m_second = createRoot(kSuffixSecond);

            System.Action<GameObject, GameObject, GameObject> createStage = (
                root,
                mainField,
                stage
            ) =>
            {
                Instantiate(root.transform, mainField);
                Instantiate(root.transform, stage);
            };

            createStage.Invoke(
                m_first,
                ResourceManager<StageResources.ERes, GameObject>.Get(StageResources.ERes.MainField_First),
                ResourceManager<StageResources.ERes, GameObject>.Get(StageResources.ERes.Stage_First)
            );

            createStage.Invoke(
                m_second,
                ResourceManager<StageResources.ERes, GameObject>.Get(StageResources.ERes.MainField_Second),
                ResourceManager<StageResources.ERes, GameObject>.Get(StageResources.ERes.Stage_Second)
            );
        }

		/// <summary>
		/// The parent comes first, the reverse of Unity's Instantiate(original, parent). Every call
		/// here with (Transform, GameObject) resolves to this overload.
		/// </summary>
		GameObject Instantiate(Transform parent, GameObject prefab)
		{
			var go = Instantiate(prefab);
			// Passing false keeps the prefab's local position, rotation and scale under the new
			// parent.
			go.transform.SetParent(parent, false);
			return go;
		}
		public void SetColor(Turn turn)
		{
            // The roots exist only after Load reaches InitializeStage, so IsLoadEnd is the signal
            // that this can be called.
            bool isFirst = turn == Turn.First;

            m_first.SetActive(isFirst);
            m_second.SetActive(!isFirst);
		}
	}
}
