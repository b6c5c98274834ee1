/*
 * Destroys its own GameObject as soon as Awake runs, so the component does nothing else in the
 * scene.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace GalraLio.MyGym.Core.Loader
{
    public class LoaderSceneAutoSwitcher : MonoBehaviour
    {
        private static readonly string loaderSceneName = "_Loader";

        [UsedImplicitly]
        private void Awake()
        {
            Destroy(gameObject);
        }
    }
}
