/*
 * Holds the text, link and picture a network uses to publish a post.
 */
using System;

namespace GalraLio.MyGym.Core.SocialAPI.Networks
{
	public class SocialPost
	{
		public string Text { get; set; }

		public Uri Uri { get; set; }

		public string LinkName { get; set; }

		public Uri Picture { get; set; }
	}
}
