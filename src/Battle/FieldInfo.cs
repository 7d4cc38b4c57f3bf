/*
 * Mirrors the units on one player's field as a list of UnitInfo objects. Convert rebuilds that
 * list from a server snapshot, keeping the server's order and reusing any existing UnitInfo whose
 * Index matches, so surviving units stay the same objects. Units absent from the snapshot are
 * dropped.
 */
using System.Collections.Generic;

namespace Battle
{
    public class FieldInfo
    {
        List<UnitInfo> m_UnitList = new List<UnitInfo>();
        public void SetUnitList(List<UnitInfo> value)
        {
            m_UnitList.Clear();
            // Copies references, not units, so Copy leaves both FieldInfo objects pointing at the
            // same UnitInfo instances. The clear runs first, so passing this object's own UnitList
            // empties it.
            for (int i = 0; i < value.Count; i++)
            {
                m_UnitList.Add(value[i]);
            }
        }
        public List<UnitInfo> UnitList { get { return m_UnitList; } }

        //=================================================================================
        // 外部API
        //=================================================================================
        public FieldInfo() { }
        public FieldInfo(Server.ServerFieldInfo param)
        {
            Convert(param);
        }
        public void Copy(FieldInfo _param)
        {
            SetUnitList(_param.UnitList);
        }
        public void Convert(Server.ServerFieldInfo param)
        {
            List<UnitInfo> _list = new List<UnitInfo>();
            foreach (Server.ServerUnitInfo _param in param.UnitList)
            {
                UnitInfo _exists = null;

                for (int i = 0, max = m_UnitList.Count; i < max; i++)
                {
                    if (m_UnitList[i].Index == _param.Index)
                    {
                        _exists = m_UnitList[i];
                        _exists.Convert(_param);
                        // Removing the matched unit keeps a repeated Index in the snapshot from
                        // reusing it twice.
                        m_UnitList.Remove(_exists);
                        break;
                    }
                }

                // 見つからなかったので、新規作成
                if (_exists == null)
                {
                    _exists = new UnitInfo();
                    _exists.Convert(_param);
                }

                _list.Add(_exists);

            }
            SetUnitList(_list);
        }
    }
}
