/*
 * Mesh effect for a single-quad Graphic that can replace the UV, colour and position of each of
 * its four corners with inspector values. On the first mesh build, the mesh's own corners are
 * copied into any field group whose use-flag is off. Each build copies the fields into a shared
 * work array and rewrites the six-vertex triangle stream from it. Update marks the vertices dirty
 * every frame, so field edits reach the mesh continuously.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace General.UI
{
    /// <summary>
    /// 長方形でのみ使用可能な
    /// 頂点に情報を与えるハンドラ
    /// </summary>
    [RequireComponent(typeof(Graphic))]
    public class RectangleVerticesHandler : BaseMeshEffect
    {

        /// <summary>
        /// One corner's values, filled from the inspector fields in LB, LT, RT, RB order.
        /// </summary>
        private struct WorkVertex
        {
            public Vector2 uv;
            public Color color;
            public Vector3 position;
        }

        private const int WorkVertexCount = 4;
        /// <summary>
        /// In a quad's triangle stream (corners 0,1,2 then 2,3,0), indices 3 and 5 repeat corners 2
        /// and 0, so they are copied rather than given their own work entry.
        /// </summary>
        private const int TriangleVertex1 = 3;
        private const int TriangleVertex2 = 5;

        //インスペクタで設定するUV:左下
        [SerializeField] private bool m_isUseUV = false;
        [SerializeField]
        private Vector2 m_uv_LB;
        //インスペクタで設定するUV:左上
        [SerializeField]
        private Vector2 m_uv_LT;
        //インスペクタで設定するUV:右上
        [SerializeField]
        private Vector2 m_uv_RT;
        //インスペクタで設定するUV:右下
        [SerializeField]
        private Vector2 m_uv_RB;

        //インスペクタで設定するカラー:左下
        [SerializeField] private bool m_isUseColor = false;
        [SerializeField]
        private Color m_color_LB;
        //インスペクタで設定するカラー:左上
        [SerializeField]
        private Color m_color_LT;
        //インスペクタで設定するカラー:右上
        [SerializeField]
        private Color m_color_RT;
        //インスペクタで設定するカラー:右下
        [SerializeField]
        private Color m_color_RB;

        //インスペクタで設定するポジション:左下
        [SerializeField] private bool m_isUsePosition = false;
        [SerializeField]
        private Vector3 m_pos_LB = Vector3.zero;
        //インスペクタで設定するポジション:左上
        [SerializeField]
        private Vector3 m_pos_LT = Vector3.zero;
        //インスペクタで設定するポジション:右上
        [SerializeField]
        private Vector3 m_pos_RT = Vector3.zero;
        //インスペクタで設定するポジション:右下
        [SerializeField]
        private Vector3 m_pos_RB = Vector3.zero;

        /// <summary>
        /// Static, so every instance shares it; each Modify refills it from its own fields before
        /// reading it.
        /// </summary>
        private static WorkVertex[] m_workVertex = new WorkVertex[WorkVertexCount];

        /// <summary>
        /// Static scratch list shared by every instance, cleared after each rebuild.
        /// </summary>
        private static List<UIVertex> m_vertexStream = new List<UIVertex>();

        private Graphic m_graphic;
        private bool m_isInitialized;

        #region BaseMeshEffect_Methods
        private void Awake()
        {
            m_graphic = GetComponent<Graphic>();
        }
        private void Update()
        {
            m_graphic.SetVerticesDirty();
        }
        public override void ModifyMesh(VertexHelper verts)
        {
            // For a simple quad this yields six vertices: corners 0, 1, 2, 2, 3, 0.
            verts.GetUIVertexStream(m_vertexStream);

            //インスペクタで指定したUV情報でワーク配列を初期化
            if (!m_isInitialized)
            {
                // On the first build, the mesh's own corners fill the inspector fields whose
                // use-flag is off. Fewer than four corners make the reads below
                // throw.
                var vertices = m_vertexStream.Where((x, index) => index != TriangleVertex1 && index != TriangleVertex2)
                        .Select(x => new WorkVertex()
                        {
                            uv = x.uv0,
                            color = x.color,
                            position = x.position
                        })
                        .ToArray()
                        ;

                int cnt = 0;
                m_uv_LB = m_isUseUV ? m_uv_LB : vertices[cnt].uv;
                m_color_LB = m_isUseColor ? m_color_LB : vertices[cnt].color;
                m_pos_LB = m_isUsePosition ? m_pos_LB : vertices[cnt].position;
                cnt++;

                m_uv_LT = m_isUseUV ? m_uv_LT : vertices[cnt].uv;
                m_color_LT = m_isUseColor ? m_color_LT : vertices[cnt].color;
                m_pos_LT = m_isUsePosition ? m_pos_LT : vertices[cnt].position;
                cnt++;

                m_uv_RT = m_isUseUV ? m_uv_RT : vertices[cnt].uv;
                m_color_RT = m_isUseColor ? m_color_RT : vertices[cnt].color;
                m_pos_RT = m_isUsePosition ? m_pos_RT : vertices[cnt].position;
                cnt++;

                m_uv_RB = m_isUseUV ? m_uv_RB : vertices[cnt].uv;
                m_color_RB = m_isUseColor ? m_color_RB : vertices[cnt].color;
                m_pos_RB = m_isUsePosition ? m_pos_RB : vertices[cnt].position;

                // Not serialized, so each new instance captures again. A group whose flag is off
                // is not applied by Modify, so the captured values only seed the fields for when
                // that flag is turned on, and they stay fixed even if the mesh later changes.
                m_isInitialized = true;
            }
            


            // Modify always returns true, so the mesh is always rebuilt from the edited stream.
            if (Modify(ref m_vertexStream))
            {
                verts.Clear();
                verts.AddUIVertexTriangleStream(m_vertexStream);
                m_vertexStream.Clear();
            }
        }
        #endregion



        /// <summary>
        /// Vertices 0, 1, 2 and 4 take work entries 0 to 3, while index 3 copies the already edited
        /// vertex 2 and index 5 the edited vertex 0, so shared corners stay equal. The stream must
        /// be the six vertices of one quad; with more, the counter passes the four work entries and
        /// the read throws.
        /// </summary>
        public bool Modify(ref List<UIVertex> stream)
        {
            UpdateWorkVertex();

            int workVertexCounter = 0;

            for (int i = 0; i < stream.Count; i++)
            {
                UIVertex v = stream[i];

                if (i == TriangleVertex1)
                {
                    //Triangle1の2個と同じ4個目の Vertex
                    v = stream[2];
                }
                else if (i == TriangleVertex2)
                {
                    //Triangle2の2個と同じ6個目の Vertex
                    v = stream[0];
                }
                else
                {
                    //頂点情報のUVを編集する
                    if (m_isUseUV)
                    {
                        v.uv0 = m_workVertex[workVertexCounter].uv;
                    }

                    //頂点情報のカラーを編集する
                    if (m_isUseColor)
                    {
                        v.color = m_workVertex[workVertexCounter].color;
                    }

                    //頂点の座標を編集する
                    if (m_isUsePosition)
                    {
                        v.position = m_workVertex[workVertexCounter].position;
                    }

                    workVertexCounter++;
                }


                // UIVertex is a struct, so the edited copy has to be written back.
                stream[i] = v;
            }
            return true;
        }

        /// <summary>
        /// ワークの頂点情報を更新する
        /// </summary>
        void UpdateWorkVertex()
        {
            int cnt = 0;
            m_workVertex[cnt].uv = m_uv_LB;
            m_workVertex[cnt].color = m_color_LB;
            m_workVertex[cnt++].position = m_pos_LB;

            m_workVertex[cnt].uv = m_uv_LT;
            m_workVertex[cnt].color = m_color_LT;
            m_workVertex[cnt++].position = m_pos_LT;

            m_workVertex[cnt].uv = m_uv_RT;
            m_workVertex[cnt].color = m_color_RT;
            m_workVertex[cnt++].position = m_pos_RT;

            m_workVertex[cnt].uv = m_uv_RB;
            m_workVertex[cnt].color = m_color_RB;
            m_workVertex[cnt++].position = m_pos_RB;
        }

    }
}
