/*
 * A Unity component whose Awake hook has an empty body.
 */
using UnityEngine;

namespace GalraLio.MyGym.Core
{
	public class ProfilerHelper : MonoBehaviour
	{
		protected void Awake()
		{
		}
	}
}
