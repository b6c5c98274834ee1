/*
 * Holds an offer's description as read from JSON. After deserialization, PostProcess folds the
 * single-value keys inapp and content into the arrays inapps and contents. Afterwards the arrays
 * are never null and the single fields are null, so callers should read InAppIds and Contents.
 */
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using GalraLio.MyGym.Logic.Common.Triggers;

namespace GalraLio.MyGym.Logic.SpecialOffers
{
	public class SpecialOfferInfo : ISpecialOfferInfo
	{
		public SpecialOfferInfo()
		{
			// These defaults remain when the JSON omits a key. So an absent "content" still yields
			// one default entry in Contents.
			Content = new SpecialOfferContent();
			Limit = new TimeTrigger();
			Conditions = new System.Collections.Generic.List<Trigger>();
		}

		[JsonProperty("id")]
		public string Id { get; private set; }

		[JsonProperty("type")]
		[JsonConverter(typeof(StringEnumConverter))]
		public OfferType Type { get; private set; }

		[JsonProperty("view")]
		public string ViewId { get; private set; }

		[JsonProperty("priority")]
		public int Priority { get; private set; }

		[JsonProperty("content")]
		public SpecialOfferContent Content { get; private set; }

		[JsonProperty("conditions")]
		public System.Collections.Generic.List<Trigger> Conditions { get; private set; }

		[JsonProperty("limit")]
		public TimeTrigger Limit { get; private set; }

		[JsonProperty("minVersion")]
		public string MinVersion { get; private set; }

		[JsonProperty("maxVersion")]
		public string MaxVersion { get; private set; }

		[JsonProperty("inapps")]
		public string[] InAppIds { get; private set; }

		[JsonProperty("inapp")]
		public string InAppId { get; private set; }

		[JsonProperty("placement", DefaultValueHandling = DefaultValueHandling.Ignore)]
		public string Placement { get; private set; }

		[JsonProperty("contents")]
		public SpecialOfferContent[] Contents { get; set; }

		/// <summary>
		/// Each access builds a new instance. Its Contents holds the default content, and its
		/// InAppIds is an empty array.
		/// </summary>
		public static SpecialOfferInfo Empty
		{
			get
			{
				var info = new SpecialOfferInfo();
				info.PostProcess();
				return info;
			}
		}

		[OnDeserialized]
		public void PostProcess(StreamingContext context)
		{
			PostProcess();
		}

		private void PostProcess()
		{
			var inAppId = InAppId;
			var inAppIds = InAppIds;
			MoveOneToMany(ref inAppId, ref inAppIds);
			InAppId = inAppId;
			InAppIds = inAppIds;
			var content = Content;
			var contents = Contents;
			MoveOneToMany(ref content, ref contents);
			Content = content;
			Contents = contents;
		}

		/// <summary>
		/// Example: one "a" with many ["b"] gives ["b","a"], and one becomes null. Union drops
		/// duplicates, so "a" with ["a"] stays ["a"]. Contents are compared by reference.
		/// </summary>
		private void MoveOneToMany<T>(ref T one, ref T[] many)
		{
			if (one == null)
			{
				if (many == null)
				{
					many = new T[] {};
				}

				return;
			}

			if (many == null)
			{
				many = new[] {one};
			}
			else
			{
				many = many.Union(new[] {one}).ToArray();
			}

			one = default(T);
		}
	}
}
