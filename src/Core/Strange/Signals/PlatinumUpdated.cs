/*
 * Signal carrying an int platinum amount; PlatinumHudCounter listens and displays that value.
 */
using UnityEngine;

namespace GalraLio.MyGym.Core.Strange.Signals
{
	[Implements]
	public class PlatinumUpdated : strange.extensions.signal.impl.Signal<int>
	{
	}
}
