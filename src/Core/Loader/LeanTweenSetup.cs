using System.Reflection;
using JetBrains.Annotations;
using GalraLio.Utils;
using UnityEngine;
using Object = UnityEngine.Object;

namespace GalraLio.MyGym.Core.Loader
{
    public class LeanTweenSetup : MonoBehaviour
    {
        /// <summary>
        /// How many LeanTweens to perform simultaneously (max).
        ///
        /// This is the maximum amount of tweens LeanTween can process
        /// per frame. Settings it to low values could cause problems.
        /// </summary>
        [SerializeField]
        protected int leanTweenMaxTweens = 500;

        /// <summary>
        /// Values of zero or below leave LeanTween at its own default capacity.
        /// </summary>
        private void Awake()
        {
            if (leanTweenMaxTweens > 0)
                LeanTween.init(leanTweenMaxTweens);
        }

        /// <summary>
        /// Logs each active tween with the scene path of its target. It reads LeanTween's private
        /// "tweens" array through reflection and returns quietly if that field is not found.
        /// </summary>
        public static void DumpLeanTweenStats()
        {
            int running = LeanTween.tweensRunning;

            // The summary line is written only when tweens are running, but the per-slot scan
            // below always runs.
            if (running > 0)
            {
                // ReSharper disable once RedundantNameQualifier
                Debug.LogWarningFormat("LeanTween stats: {0}/{1}.", running, LeanTween.maxSimulataneousTweens);
            }

            var ltType = typeof(LeanTween);
            if (ltType == null)
                return;

            var ltsField = ltType.GetField("tweens", BindingFlags.NonPublic | BindingFlags.Static);
            if (ltsField == null)
                return;

            var tweens = (LTDescr[]) ltsField.GetValue(null);
            if (tweens == null)
                return;

            // The loop uses <= because maxSearch is the highest slot index in use, not a count.
            for (var i = 0; i <= LeanTween.maxSearch; i++)
            {
                // Slots whose toggle is off are free and get skipped.
                if (!tweens[i].toggle)
                    continue;

                var descr = tweens[i];

                string pathStr;

                // ReSharper disable once Unity.NoNullPropagation
                if (descr.trans != null)
                {
                    pathStr = descr.trans.GetScenePath();
                }
                // ReSharper disable once Unity.NoNullPropagation
                else if (descr.rectTransform != null)
                {
                    pathStr = descr.rectTransform.GetScenePath();
                }
                else
                {
                    // The tween targets neither a Transform nor a RectTransform.
                    pathStr = "<null>";
                }

                // ReSharper disable once RedundantNameQualifier
                Debug.LogWarningFormat("LeanTween running: [{0}]: {1}", i, pathStr);
            }
        }
    }
}
