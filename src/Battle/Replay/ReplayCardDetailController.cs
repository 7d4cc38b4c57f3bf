/*
 * Empty MonoBehaviour that adds no behaviour to its object.
 */
using UnityEngine;

namespace Battle.Replay
{
    public class ReplayCardDetailController : MonoBehaviour
    {
    }
}
