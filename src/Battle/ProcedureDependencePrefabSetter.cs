/*
 * Creates one of two prefabs as a child in Awake, chosen by turn order. With m_isSelf set it uses
 * m_first when the local user goes first; with it clear it uses m_first when the local user does
 * not go first; otherwise it uses m_second.
 */
using UnityEngine;

namespace Battle
{
    public class ProcedureDependencePrefabSetter : MonoBehaviour
    {
        [SerializeField]
        private bool m_isSelf;

        [SerializeField]
        GameObject m_first;
        [SerializeField]
        GameObject m_second;

        void Awake()
        {
            bool isMyTurn = SingletonMonoBehaviour<BattleContext>.Instance.UserDataSelf.IsMyTurn(Turn.First);

            if(!m_isSelf)
            {
                isMyTurn = !isMyTurn;
            }
            

            var obj = isMyTurn ? m_first : m_second;
            gameObject.CreateAddChild(obj, false);
        }
    }
}
