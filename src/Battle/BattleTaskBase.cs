/*
 * Shared shape of every battle phase component: it names its own task, reports a requested next
 * task and has Entry and Leave hooks.
 */
using UnityEngine;

namespace Battle
{
    public abstract class BattleTaskBase : MonoBehaviour
    {
        public abstract TaskChangeRequest OwnTask { get; }

        public abstract TaskChangeRequest GetTaskChangeRequest();

        protected virtual void Start()
        {
            // Disabling the component stops Unity calling its Update until something enables it
            // again.
            this.enabled = false;
        }

        public virtual void Entry() { }
        public virtual void Leave() { }
    }
}
