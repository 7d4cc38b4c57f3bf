/*
 * A concrete filter toggle that adds nothing to the base behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using DeckEdit;
using Alralin.Modules.StaticData.Types;

namespace DeckFilter
{
    public class DeckFilterToggleObject : ADeckFilterToggleObject
    {
        // 子クラスに関しては[SerializeField]しない
    }
}
