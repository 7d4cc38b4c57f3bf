/*
 * Pairs an agent icon sprite with the material used to draw it; both are set through the
 * constructor.
 */
using UnityEngine;

namespace DeckEdit
{
    /// <summary>
    /// エージェントアイコンのスプライトとマテリアルの組
    /// </summary>
    public class AgentIconSet
    {
        public Sprite Sprite;
        public Material Material;

        public AgentIconSet(Sprite sprite, Material material)
        {
            Sprite = sprite;
            Material = material;
        }
    }
}
