/*
 * UI graphic that clears its mesh, so it draws nothing yet still takes part in UI raycasts.
 */
using UnityEngine;

namespace UnityEngine.UI
{
    public class RaycastTarget : Graphic
    {

        /// <summary>
        /// override of Graphic
        /// </summary>
        [System.Obsolete("Use OnFillVBO")]
        protected override void OnPopulateMesh(Mesh mesh)
        {
            mesh.Clear();
        }
    }
}
