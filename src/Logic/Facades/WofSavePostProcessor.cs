/*
 * Repairs a loaded save model against the current limits, so the cooldown timer matches whether
 * the cap was reached and, at the end, spins ≤ views ≤ spinsMax.
 */
using GalraLio.MyGym.Logic.Core.Saves.Data.Components;
using GalraLio.MyGym.Core.Timer;

namespace GalraLio.MyGym.Logic.Facades
{
    public class WofSavePostProcessor {
        public void PostProcess(WheelOfFortuneSaveModel data, int spinsMax, int secondsToReset)
        {

            if (data.Timer == null && data.SpinsMade >= spinsMax) {
               

                // The cap was reached with no unspent views, so the cooldown starts now.
                if (data.ViewsMade <= data.SpinsMade) {
                    data.Timer = new TimerFloat (secondsToReset);
                } else {
                    // Example with spinsMax 3, views 5 and spins 4: the rollback is 2, which
                    // leaves views 3 and spins 2.
                    int rollBackUnspinnedViews = data.ViewsMade - spinsMax;
                    data.ViewsMade -= rollBackUnspinnedViews;
                    data.SpinsMade -= rollBackUnspinnedViews;
                    data.SpinsMade = UnityEngine.Mathf.Max(0, data.SpinsMade);
                }
            }

            // The timer is dropped when spins are below the cap, for example after the configured
            // maximum was raised.
            if (data.Timer != null && data.SpinsMade < spinsMax) {
                data.Timer = null;
            }

            data.SpinsMade = UnityEngine.Mathf.Min (
                data.SpinsMade,
                data.ViewsMade,
                spinsMax
            );
			data.ViewsMade = UnityEngine.Mathf.Min (
				data.ViewsMade,
				spinsMax
			);
        }
    }
}
