using UnityEngine;

namespace Belmera.Utils.Singleton
{
    /// <summary>
    /// One live object of the type per scene. Instance finds and initialises it on first use even
    /// before its Awake has run, and is null once it is destroyed.
    /// </summary>
    public abstract class SceneSingleton<T> : MonoBehaviour where T : SceneSingleton<T>
    {
        private static T _instance;

        private bool _initialized;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = null;
                    FindObjectOfType<T>()?.InitOnce();
                }

                return _instance;
            }
        }

        protected virtual void Awake()
        {
            InitOnce();
        }

        protected virtual void Init()
        {
        }

        protected virtual void OnDestroy()
        {
            if (ReferenceEquals(_instance, this))
            {
                _instance = null;
            }
        }

        public void InitFromTest()
        {
            _initialized = true;
            _instance = (T)this;
            Init();
        }

        private void InitOnce()
        {
            if (_initialized)
            {
                return;
            }

            InitFromTest();
        }
    }
}
