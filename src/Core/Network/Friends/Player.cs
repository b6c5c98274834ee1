using System;
using GalraLio.MyGym.Core.Network.Requests.Social;
using GalraLio.MyGym.Core.Social;
using UnityEngine;

namespace GalraLio.MyGym.Core.Network.Friends
{
	/// <summary>
	/// Type keeps its default unless a flag is set; when both flags are true, Followee wins because
	/// it is assigned last.
	/// </summary>
	public class Player
	{
		public SocialNetworkType SocialNetwork { get; }

		public string NetworkId { get; }

		public string ProfileId { get; }

		public string Name { get; }

		public Gender Gender { get; }

		public int Level { get; }

		public PlayerType Type { get; set; }

		public bool NeedHelp { get; }
		
		public bool IsLina => ProfileId == LinaProfileId;

		public Player(FriendInfo info)
		{
			SocialNetwork = info.SocialNetwork;
			NetworkId = info.networkId;
			ProfileId = info.profileId;
			Level = info.level;
			Name = info.name;
			// Server data carries no gender, so it is always Undefined here; the leaderboard
			// constructor leaves Gender at its default.
			Gender = Gender.Undefined;
			NeedHelp = info.needHelp;
			if (info.isFriend) Type = PlayerType.Friend;
			if (info.isFollowee) Type = PlayerType.Followee;
		}

		public Player(LeaderboardRecord record)
		{
			SocialNetwork = record.SocialNetwork;
			NetworkId = record.networkId;
			Level = record.level;
			ProfileId = record.profileId;
			Name = record.name;
			if (record.isFriend) Type = PlayerType.Friend;
			if (record.isFollowee) Type = PlayerType.Followee;
		}

        /// <summary>
        /// Only the descriptor constructor sets this; other players get their avatar through
        /// AvatarLoader.
        /// </summary>
        public Sprite Avatar { get; private set; }

		/// <summary>
		/// This constructor is used to create a premade player from a descriptor.
		/// </summary>
		/// <param name="playerDescriptor">The data about the premade player.</param>
		public Player(PlayerDescriptor playerDescriptor)
		{
			SocialNetwork = SocialNetworkType.Facebook;
			NetworkId = "Premade Character";
			// Sharing LinaProfileId makes IsLina true for every player built from a descriptor.
			ProfileId = LinaProfileId;
			Avatar = playerDescriptor.avatar;
			Level = playerDescriptor.level;
			Name = playerDescriptor.name;
			Gender = playerDescriptor.gender;
			Type = PlayerType.Friend;
		}
		
		/// <summary>
		/// The profile id of the premade character.
		/// </summary>
		public const string LinaProfileId = "598dd5e2db2900148a31e5a0";
	}

	/// <summary>
	/// The data about player which can be declared in editor and used in game.
	/// </summary>
	[Serializable]
	public struct PlayerDescriptor
	{
		public int level;
		public string name;
		public Gender gender;
		public Sprite avatar;

		public PlayerDescriptor(int level, string name, Gender gender, Sprite avatar)
		{
			this.level = level;
			this.name = name;
			this.gender = gender;
			this.avatar = avatar;
		}
	}
}
