/*
 * Keeps one registered instance per closed type T. Awake registers each new component and then
 * runs Init, and OnDestroy clears the registration. When nothing is registered, Instance looks for
 * a component in the scene and, failing that, creates a GameObject named after the type.
 */
using UnityEngine;

namespace Core.Utils
{
    public class MonoSingleton<T> : BaseBehaviour where T : MonoBehaviour
    {
        private static T s_instance;

        public static T Instance
        {
            get { return GetTypedInstance<T>(); }
        }

        /// <summary>
        /// Returns the live instance as U, creating a U when there is none (or the live one is not a U).
        /// </summary>
        protected static U GetTypedInstance<U>() where U : T
        {
            U instance = s_instance as U;
            if (instance == null)
            {
                instance = FindObjectOfType<U>();
                if (instance == null)
                {
                    // AddComponent runs Awake straight away, so the new object has already
                    // registered itself and run Init before this assignment.
                    instance = new GameObject(typeof(U).Name).AddComponent<U>();
                }
                s_instance = instance;
            }
            return instance;
        }

        protected override void Awake()
        {
            base.Awake();
            s_instance = (T)(MonoBehaviour)this;
            Init();
        }

        protected virtual void Init()
        {
        }

        public void Touch()
        {
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Only the registered object clears the field, so destroying an older copy leaves the
            // current one in place.
            if (s_instance == this)
            {
                s_instance = null;
            }
        }
    }
}
