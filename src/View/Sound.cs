/*
 * Keeps one static instance, set in Awake. Every change to the two stored choices or to the mute
 * flag goes through Apply, which recomputes both AudioSource mute flags from the current state.
 * The interface sounds play as one-shots on the effects source and are gated by the same flags.
 */
using UnityEngine;

namespace GalraLio.MyGym.View
{
    /// <summary>
    /// The game's sound switches and interface sounds, one object for the whole app. Music and
    /// effects are switched on or off by the player (kept in PlayerPrefs); Mute silences both for a
    /// while (an ad playing) without changing those choices.
    /// </summary>
    public class Sound : MonoBehaviour
    {
        /// <summary>
        /// These are the PlayerPrefs keys. Renaming one makes saved choices fall back to the
        /// default of on.
        /// </summary>
        private const string MusicOnKey = "MusicOn";
        private const string SoundOnKey = "SoundOn";

        /// <summary>
        /// The last Sound to run Awake becomes the instance.
        /// </summary>
        public static Sound instance { get; private set; }

        [SerializeField] private AudioSource music;
        [SerializeField] private AudioSource effects;

        [SerializeField] private AudioClip claimClip;
        [SerializeField] private AudioClip levelUpClip;
        [SerializeField] private AudioClip windowOpenClip;

        /// <summary>
        /// Not saved; every run starts unmuted.
        /// </summary>
        private bool muted;

        public bool MusicOn
        {
            // With a default of 1, a fresh install has music on; any stored non-zero value reads
            // as on.
            get => PlayerPrefs.GetInt(MusicOnKey, 1) != 0;
            set
            {
                PlayerPrefs.SetInt(MusicOnKey, value ? 1 : 0);
                Apply();
            }
        }

        public bool SoundOn
        {
            get => PlayerPrefs.GetInt(SoundOnKey, 1) != 0;
            set
            {
                PlayerPrefs.SetInt(SoundOnKey, value ? 1 : 0);
                Apply();
            }
        }

        private void Awake()
        {
            instance = this;
            Apply();
        }

        private void OnDestroy()
        {
            // The check keeps a destroyed older copy from clearing a newer instance.
            if (instance == this)
                instance = null;
        }

        public void Claim(float volume = 1f)
        {
            PlayEffect(claimClip, volume);
        }

        public void LevelUp()
        {
            PlayEffect(levelUpClip, 1f);
        }

        public void WindowOpen(float volume)
        {
            PlayEffect(windowOpenClip, volume);
        }

        public void Mute()
        {
            muted = true;
            Apply();
        }

        public void UnMute()
        {
            muted = false;
            Apply();
        }

        private void PlayEffect(AudioClip clip, float volume)
        {
            // A missing source or clip, sound switched off, or an active mute skips the sound
            // without error.
            if (effects != null && clip != null && SoundOn && !muted)
                effects.PlayOneShot(clip, volume);
        }

        private void Apply()
        {
            // Example: with MusicOn true and muted true, music.mute is true. After UnMute it is
            // false again, restoring the player's choice.
            if (music != null)
                music.mute = muted || !MusicOn;
            if (effects != null)
                effects.mute = muted || !SoundOn;
        }
    }
}
