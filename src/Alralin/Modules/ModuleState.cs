/*
 * Module states, Init as 0, then Waiting, Session and Ready as 1 to 3.
 */
using UnityEngine;

namespace Alralin.Modules
{
    public enum ModuleState
    {
        Init = 0,
        Waiting,
        Session,
        Ready,
    }
}
