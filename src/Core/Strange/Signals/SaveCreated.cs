/*
 * Parameterless Strange signal type that carries no payload and declares no members.
 */
using GalraLio.MyGym.Core.Strange.Signals;
using strange.extensions.signal.impl;

namespace GalraLio.MyGym.Core.Strange.Signals
{
	public class SaveCreated : Signal
	{
	}
}
