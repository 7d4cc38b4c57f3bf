/*
 * Adds no members, so it behaves exactly like ADeckCardDetailItemController.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using General;
using UniRx.Triggers;

namespace DeckEdit
{
    public class DeckCardDetailItemController : ADeckCardDetailItemController
    {

    }
}
