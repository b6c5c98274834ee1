using UnityEngine;

namespace GalraLio.MyGym.View.UI.HUD.PersonPanel
{
    /// <summary>
    /// The HUD panel of the selected person: the visitor card or the trainer card, one at a time.
    /// </summary>
    public class HUDPersonPanel : MonoBehaviour
    {
        [SerializeField] protected HUDVisitorPanel visitorPanel;
        [SerializeField] protected HUDTrainerPanel trainerPanel;

        public HUDVisitorPanel visitor => visitorPanel;

        public HUDTrainerPanel trainer => trainerPanel;

        public void ShowVisitor()
        {
            gameObject.SetActive(true);
            trainerPanel.gameObject.SetActive(false);
            visitorPanel.gameObject.SetActive(true);
        }

        public void ShowTrainer()
        {
            gameObject.SetActive(true);
            visitorPanel.gameObject.SetActive(false);
            trainerPanel.gameObject.SetActive(true);
        }
    }
}
