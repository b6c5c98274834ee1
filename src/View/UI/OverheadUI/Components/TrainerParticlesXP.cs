using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI.OverheadUI.Components
{
    /// <summary>
    /// On a trainer's experience icon: shows the experience just earned and bursts its particles.
    /// </summary>
    public class TrainerParticlesXP : MonoBehaviour
    {
        [SerializeField] protected Text amountText;
        [SerializeField] protected ParticleSystem particles;

        public void Play(int xp)
        {
            amountText.text = $"+{xp}";
            particles.Play();
        }
    }
}
