/*
 * Spawns a copy of the hintWindow prefab under the canvas found on the "_GUIRoot" object. If the
 * copy has a Text component, its text is set to message.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI.HintWindow
{
    [AddComponentMenu("Kingdom/View/UI/Hint Window/Show Hint Window")]
    [Obsolete("Update code before use!")]
    public class ShowHintWindow : MonoBehaviour
    {
        public ShowHintWindow()
        {
        }

        void Awake()
        {
            // Looked up by object name once, in Awake.
            canvas = GameObject.Find("_GUIRoot").GetComponent<Canvas>();
        }

        public void DisplayHintMessage()
        {
            // Nothing is shown unless both the canvas and the prefab are set.
            if (canvas == null || hintWindow == null)
                return;

            var newWindow = UnityEngine.Object.Instantiate(hintWindow);
            if (newWindow == null)
                return;

            // Passing false keeps the prefab's local layout values instead of preserving its world
            // position.
            newWindow.transform.SetParent(canvas.transform, false);

            var textComponent = newWindow.GetComponent<Text>();
            if (textComponent != null)
            {
                textComponent.text = message;
                textComponent.Rebuild(CanvasUpdate.PreRender);
            }
        }

        Canvas    canvas;

        public GameObject hintWindow;
        public string     message;
    }
}
