using GalraLio.MyGym.Logic.Tutorial.CutScenes;
using UnityEngine;

namespace MyGym.Host.Scenes
{
    /// <summary>
    /// Stands in for a cut scene's animation clip, which the Animator stand-in does not play: once
    /// the cut scene plays (its Animator enabled), the clip runs for its length and then sends the
    /// clip's last events, SwitchToGameCamera and SceneEnd.
    /// </summary>
    public sealed class CutSceneClip : MonoBehaviour
    {
        public float length = 2f;

        private float played;

        private void Update()
        {
            if (!GetComponent<Animator>().enabled) return;
            played += Time.deltaTime;
            if (played < length) return;

            enabled = false;
            var cutScene = GetComponent<CutScene>();
            cutScene.SwitchToGameCamera();
            cutScene.SceneEnd();
        }
    }
}
