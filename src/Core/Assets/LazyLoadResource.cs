using System;
using System.Collections;
using UnityEngine;

namespace GalraLio.MyGym.Core.Assets
{
    /// <summary>
    /// A reference to an asset by its Resources path, loaded only when asked for and dropped again
    /// with Unload.
    /// </summary>
    [Serializable]
    public abstract class LazyLoadResource<T> where T : UnityEngine.Object
    {
        [SerializeField]
        [ResourceSelector(typeof(UnityEngine.Object))]
        protected string resourcePath;

        private ResourceRequest request;

        /// <summary>
        /// The loaded asset, or null while it is not loaded.
        /// </summary>
        public T Resource { get; private set; }

        public bool IsValidResource => !string.IsNullOrEmpty(resourcePath);

        /// <summary>
        /// 0 before loading starts, the request's progress while loading, 1 once loaded.
        /// </summary>
        public float LoadProgress
        {
            get
            {
                if (Resource != null)
                {
                    return 1f;
                }

                return request != null ? request.progress : 0f;
            }
        }

        /// <summary>
        /// The load runs as a coroutine of the given MonoBehaviour; onLoaded gets the asset, or
        /// null when the path holds none.
        /// </summary>
        public void LoadAsync(MonoBehaviour coroutineRunner, Action<T> onLoaded)
        {
            coroutineRunner.StartCoroutine(Load(onLoaded));
        }

        public void Unload()
        {
            request = null;
            Resource = null;
        }

        private IEnumerator Load(Action<T> onLoaded)
        {
            if (Resource == null)
            {
                var loading = Resources.LoadAsync<T>(resourcePath);
                request = loading;
                yield return loading;
                Resource = loading.asset as T;
            }

            onLoaded?.Invoke(Resource);
        }
    }

    [Serializable]
    public class LazyLoadSprite : LazyLoadResource<Sprite>
    {
    }

    [Serializable]
    public class LazyLoadTexture2D : LazyLoadResource<Texture2D>
    {
    }
}
