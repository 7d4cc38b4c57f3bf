/*
 * Fills the tips scroll view with MatchingDefine.TIPS_NUM tips for the matching scene, then starts
 * its scrolling. Candidates are filtered by the user's rank and drawn by weight. Each draw is
 * instantiated from a prefab and initialized in turn, and clicking a tip advances the scroll view
 * one page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Alralin.Modules.Managers;
using DG.Tweening;
using General;
using UniRx;
using UnityEngine;

namespace Matching
{
    public class MatchingTipsController : MonoBehaviour
    {
        [SerializeField]
		private MatchingTipsScrollSnap m_ScrollView = null;
        [SerializeField]
		private GameObject m_TipsPrefab = null;

        public IEnumerator Initialize()
        {
            yield return TipsDataDB.Initialize();
            int rank = UserDataManager.Instance.User.Rank;
            List<TipsData> tipsList = TipsDataDB.GetTipsDataList(TipsDataDB.eTipsDataDispScene.MATCHING, rank);
            // With too few candidates no tips are created, but the scroll view is still
            // initialized below.
            if( tipsList.Count < MatchingDefine.TIPS_NUM )
            {
                Debug.LogError("tipsListCount is few!");
            }
            else
            {
                List<int> table = new List<int>();
                foreach( var tips in tipsList )
                {
                    table.Add(tips.Rank);
                }
                // Each tip's Rank is its draw weight, and the table stays parallel to tipsList, so
                // a returned index addresses tipsList directly.
                int[] rateTable = table.ToArray();
                for( int i = 0; i < MatchingDefine.TIPS_NUM; ++i )
                {
                    int hitIndex = RandomNumber.GetIntRate(rateTable);
                    var tipsData = tipsList[hitIndex];
                    Debug.Log( string.Format("ID:{0} Lot:{1}", tipsData.Id, tipsData.Rank) );
                    GameObject tips = m_ScrollView.content.gameObject.CreateAddChild(m_TipsPrefab, true);
                    yield return tips.GetComponent<MatchingTipsButton>().Initialize( tipsData, ()=>
                    {
                        m_ScrollView.NextPage();
                    } );
                    // Sets the drawn tip's weight to zero, so later draws in this loop give it no
                    // weight.
                    rateTable[hitIndex] = 0;
                }
            }

            m_ScrollView.InitializeScroll();
            // Waits 0.05 seconds after InitializeScroll before disabling the scroll view
            // component; the timer ends with this object.
            Observable.Timer(TimeSpan.FromSeconds(0.05f))
                .Subscribe(_ =>
                {
                    m_ScrollView.enabled = false;
                }).AddTo(this);
        }
    }
}
