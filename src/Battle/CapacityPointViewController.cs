/*
 * Small CP panel that turns CP values into pip and number updates. Awake collects a
 * CapacityPointObject from each child of cpObjRoot, loads its sprites and wires onNumChange and
 * onMaxNumChange to the handlers. ParameterUpdate sends a PlayerInfo's cap before its current CP,
 * because ChangeActive only stores a pip's open flag and the pip redraws at the next CP change.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using General;
using DG.Tweening;
using Alralin.Modules.StaticData.Types;


namespace Battle
{
    /// <summary>
    /// CPパネル。
    /// </summary>
    public class CapacityPointViewController : MonoBehaviour
    {
        [SerializeField]
        private RectTransform m_HandRoot;
        [SerializeField]
        private RectTransform cpObjRoot;

        private List<CapacityPointObject> cpLifeObjects = new List<CapacityPointObject>();

        [HideInInspector]
        public UnityEngine.Events.Custom.UnityEventInt onNumChange = new UnityEngine.Events.Custom.UnityEventInt();
        [HideInInspector]
        public UnityEngine.Events.Custom.UnityEventInt onMaxNumChange = new UnityEngine.Events.Custom.UnityEventInt();

        [SerializeField]
        private List<SimpleNumberViewer> m_CpNumber = new List<SimpleNumberViewer>();

        private void Awake()
        {
            // Every child of cpObjRoot must carry a CapacityPointObject; otherwise GetComponent
            // returns null and LoadSprite throws.
            foreach (Transform cpObj in this.cpObjRoot.transform)
            {
                CapacityPointObject obj = cpObj.GetComponent<CapacityPointObject>();
                obj.LoadSprite();
                cpLifeObjects.Add(obj);
            }

            onNumChange.AddListener(OnCpChanged);
            onMaxNumChange.AddListener(OnMaxCpChanged);
        }

        /// <summary>
        /// ステータス更新。
        /// </summary>
        /// <param name="info">Info.</param>
		public void ParameterUpdate(PlayerInfo info)
        {
            OnMaxCpChange(info.CpMax);
            OnCpChange(info.Cp);
        }

        public void OnCpChange(int cp)
        {
            onNumChange.Invoke(cp);
        }

        public void OnMaxCpChange(int cp)
        {
            onMaxNumChange.Invoke(cp);
        }

        private void OnCpChanged(int newCp)
        {
            // 消費か否かを、現在のステータスから判定する
            var consumption = m_HandRoot.gameObject.activeSelf;

            for (var i = 0; i < m_CpNumber.Count; ++i)
            {
                m_CpNumber[i].OnValueChange(newCp);
            }

            for (var i = 0; i < cpLifeObjects.Count; ++i)
            {
                // Pips fill from index 0. With newCp 3, pips 0–2 become active and the rest
                // inactive; effects play only while the hand root is active.
                cpLifeObjects[i].ChangeState(i < newCp, consumption);
            }
        }

        private void OnMaxCpChanged(int newMaxCp)
        {
            for (int i = 0; i < cpLifeObjects.Count; i++)
            {
                CapacityPointObject obj = cpLifeObjects[i];
                // With a cap of 4, pips 0–3 are open and show the empty sprite when unused, while
                // higher pips stay hidden unless active.
                obj.ChangeActive(i < newMaxCp);
            }
        }
    }
}
