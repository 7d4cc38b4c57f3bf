/*
 * Base for debug controllers. In Awake, subclasses first remove unneeded objects. If IsProcessEnd
 * is true the object destroys itself, otherwise coSetup starts as a coroutine.
 */
using UnityEngine;
using System.Collections;
using System;
using UniRx;

namespace DeckEdit
{
    public abstract class ADebugController : MonoBehaviour
    {
        protected abstract void RemoveUnnecessaryObject();

        protected abstract bool IsProcessEnd();

        protected abstract IEnumerator coSetup();

        protected virtual void Awake()
        {
            RemoveUnnecessaryObject();

			if(IsProcessEnd()) {
                Destroy( gameObject );
                return;
            }

            Initialize();
        }

        protected virtual void Start()
        {
        }

        /// <summary>
        /// Destroys obj when more than num objects of the type exist. For example, with num 1 and
        /// two instances, obj is destroyed.
        /// </summary>
        protected virtual void RemoveObject(Type type, int num, GameObject obj)
        {
            if( null != obj )
            {
                if( FindObjectsOfType(type).Length > num )
                {
                    Destroy( obj );
                }
    
            }
        }

        protected virtual void Initialize()
        {
            StartCoroutine(coSetup());
        }
    }
}
