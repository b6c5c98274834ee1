/*
 * Represents a deserialized save as a header plus a list of components. Meta takes level and
 * experience from the profile component and the timestamp from the header. CameFromNewBuild
 * compares the header version with the running serialization version.
 */
using System.Collections.Generic;
using System.Linq;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Logic.Core.Saves.Data.Components;

namespace GalraLio.MyGym.Logic.Core.Saves.Data
{
	public class SaveModel
	{
		public SaveModel(SerializationHeader header, List<IComponentSave> components)
		{
			Header = header;
			Components = components;
		}

		public SerializationHeader Header { get; }
		public List<IComponentSave> Components { get; private set; }
		public bool CameFromNewBuild => Header.Version > Serialization.CurrentVersion;

		public SaveMetaInfo Meta()
		{
			// First throws if no ProfileSaveModel is among the components.
			var profile = Components.OfType<ProfileSaveModel>().First();
			return new SaveMetaInfo
			{
				LastSave = Header.SaveTimestamp,
				Exp = profile.data.experience,
				Level = profile.data.level
			};
		}
	}

	public class SaveMetaInfo
	{
		public int Level { get; set; }
		public int Exp { get; set; }
		public System.DateTime LastSave { get; set; }
	}

	public class SerializationHeader
	{
		public SerializationHeader(System.DateTime saveTimestamp)
		{
			SaveTimestamp = saveTimestamp;
			// A header built here always carries the current version, so only a header
			// deserialized from JSON can differ and make CameFromNewBuild true.
			Version = Serialization.CurrentVersion;
		}

		[Newtonsoft.Json.JsonProperty("saveDate")]
		public System.DateTime SaveTimestamp { get; private set; }

		[Newtonsoft.Json.JsonProperty("serializationVersion")]
		public int Version { get; private set; }
	}
}
