/*
 * Parameterless signal that StartNetworkSessionCommand dispatches when starting a session returns
 * OK.
 */
using UnityEngine;
using strange.extensions.signal.impl;

namespace GalraLio.MyGym.Core.Strange.Signals
{
	public class NetworkSessionStarted : Signal
	{
	}
}
