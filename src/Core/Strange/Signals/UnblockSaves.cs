/*
 * Parameterless Strange signal type that declares no members of its own.
 */
using UnityEngine;

namespace GalraLio.MyGym.Core.Strange.Signals
{
    public class UnblockSaves : strange.extensions.signal.impl.Signal
	{
		
	}
}
