/*
 * Base for the project's components: makes Unity's lifecycle methods virtual so subclasses
 * override them and call base, and adds OnReEnable plus a delayed Invoke.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Core.Utils
{
    public class BaseBehaviour : MonoBehaviour
    {
        private bool m_wasEnabled;

        protected virtual void Awake()
        {
        }

        protected virtual void Start()
        {
        }

        protected virtual void Update()
        {
        }

        protected virtual void OnEnable()
        {
            if (m_wasEnabled)
            {
                OnReEnable();
            }
            // Set after the check, so the first OnEnable skips OnReEnable and every later one
            // calls it.
            m_wasEnabled = true;
        }

        protected virtual void OnDisable()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        /// <summary>
        /// Called on every enable after the first one.
        /// </summary>
        protected virtual void OnReEnable()
        {
        }

        public void Invoke(Action action, float delay)
        {
            // The delay runs as a coroutine on this component, so the action is dropped if the
            // GameObject is deactivated or this component is destroyed before it fires.
            StartCoroutine(InvokeAfterDelay(action, delay));
        }

        private IEnumerator InvokeAfterDelay(Action action, float delay)
        {
            yield return new WaitForSeconds(delay);
            action();
        }
    }
}
