/*
 * Pairs a language code with its news text; the text is read and written as JSON "Text".
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

namespace GalraLio.MyGym.Network.Messages
{
	[Serializable]
	public class NewsLocalization
	{
		[JsonProperty("Language")]
		public string Language;

		[TextArea]
		[JsonProperty("Text")]
		public string Message;
	}
}
