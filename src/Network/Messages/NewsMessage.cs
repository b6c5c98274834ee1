using System.Collections.Generic;
using Newtonsoft.Json;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Providers;
using GalraLio.MyGym.Network.Messages;

namespace GalraLio.MyGym.Network.Messages
{
	/// <summary>
	/// A server message carrying personal news with rewards. When it arrives, it hands itself to
	/// the news provider and then removes itself.
	/// </summary>
	public class NewsMessage : Message
	{
		[Inject]
		public INewsProvider NewsProvider { get; set; }

		[JsonProperty("Message")]
		public List<NewsLocalization> Message { get; set; } = new List<NewsLocalization>();

		[JsonProperty("CurrenciesReward")]
		[JsonConverter(typeof(CurrenciesListJsonConverter))]
		public List<ICurrency> CurrenciesReward { get; set; } = new List<ICurrency>();

		[JsonProperty("ShowOnStartup")]
		public bool ShowOnStartup { get; set; }

		public override void OnMessageArrived()
		{
			// The provider copies the fields into a new NewsEntry and ignores an Id it already
			// holds.
			NewsProvider.Register(this);
			Remove();
		}
	}
}
