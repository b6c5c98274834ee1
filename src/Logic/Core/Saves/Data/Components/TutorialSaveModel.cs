/*
 * Saved tutorial progress: the list of finished tutorial identifiers, serialized under the JSON
 * key finishedTutorials.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Person;

namespace GalraLio.MyGym.Logic.Core.Saves.Data.Components
{
	[SaveComponent("TutorialSave")]
	public class TutorialSaveModel : IComponentSave
	{
		[JsonProperty("finishedTutorials")]
		public List<string> FinishedTutorials = new List<string>();
	}
}
