/*
 * Component whose only behavior is destroying its own GameObject when KillWindow is called.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI.HintWindow
{
    [AddComponentMenu("Kingdom/View/UI/Hint Window/Hint Window")]
    [Obsolete("Update code before use!")]
    public class HintWindow : MonoBehaviour
    {
        public HintWindow()
        {
        }

        void Start()
        {
        }

        public void KillWindow()
        {
            Destroy(gameObject);
        }
    }
}
