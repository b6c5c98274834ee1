// Stand-in for UnityEngine's audio, animation and particle types: they keep the values and parameters set on them;
// nothing plays (an Animator stores its parameters, an AudioSource or ParticleSystem its playing flag).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get { return 0f; } }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }

        // A clip lasts no time here, so only a looping source stays playing.
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = clip != null && loop; }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

    public sealed class AnimationClip : Object
    {
    }

    public class RuntimeAnimatorController : Object
    {
    }

    public sealed class Animator : Behaviour
    {
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public float speed { get; set; } = 1f;
        public bool isInitialized { get { return gameObject.activeInHierarchy; } }

        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetTrigger(string name) { parameters[name] = true; }
        public void Rebind() { parameters.Clear(); }
    }

    public sealed class ParticleSystem : Component
    {
        private bool emissionEnabled = true;

        public struct EmissionModule
        {
            private readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system) { this.system = system; }

            public bool enabled
            {
                get { return system.emissionEnabled; }
                set { system.emissionEnabled = value; }
            }
        }

        public EmissionModule emission { get { return new EmissionModule(this); } }
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
    }
}
