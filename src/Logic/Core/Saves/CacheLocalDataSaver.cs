/*
 * Stores the local identifiers file in Unity's temporary cache directory.
 */
using UnityEngine;

namespace GalraLio.MyGym.Logic.Core.Saves
{
	public class CacheLocalDataSaver : FileLocalDataSaver
	{
		protected override string DataLocation => Application.temporaryCachePath;
	}
}
