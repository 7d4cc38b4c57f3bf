/*
 * Empty MonoBehaviour with no fields or methods.
 */
using UnityEngine;
using DG.Tweening;

namespace Battle.Replay
{
    public class ReplayWindowsController : MonoBehaviour
    {

    }
}
