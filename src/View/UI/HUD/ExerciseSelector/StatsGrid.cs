using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI.HUD.ExerciseSelector
{
    /// <summary>
    /// The stats an exercise trains, one cell per stat; cells are taken by index.
    /// </summary>
    public class StatsGrid : MonoBehaviour
    {
        [SerializeField] protected StatsGridItem[] cells = new StatsGridItem[0];

        public StatsGridItem this[int index] => cells[index];
    }

    /// <summary>One stat: its icon and amount.</summary>
    public class StatsGridItem : MonoBehaviour
    {
        [SerializeField] protected Image icon;
        [SerializeField] protected Text amount;

        public Sprite spriteStatIcon
        {
            set { icon.sprite = value; }
        }

        public string txtStatAmount
        {
            set { amount.text = value; }
        }
    }
}
