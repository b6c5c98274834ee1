using UnityEngine;

namespace GalraLio.MyGym.View.UI.HUD.ExerciseSelector
{
    /// <summary>
    /// A row of stars; level turns on that many of them, from the first.
    /// </summary>
    public class StarsIcon : MonoBehaviour
    {
        [SerializeField] protected GameObject[] stars = new GameObject[0];

        public int level
        {
            set
            {
                for (int i = 0; i < stars.Length; i++)
                    stars[i].SetActive(i < value);
            }
        }
    }
}
