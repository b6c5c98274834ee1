using System;
using GalraLio.MyGym.Core.Network.Friends;
using GalraLio.MyGym.Logic.Core;

namespace GalraLio.MyGym.Logic.Rooms
{
	using Player = GalraLio.MyGym.Core.Network.Friends.Player;

	public class GymOwner
	{
		private Player currentOwner;

		public GymOwner() { }
		
		[Inject]
		public Game Game { get; set; }
		
		/// <summary>
		/// True only outside main mode, where reading Owner does not throw.
		/// </summary>
		public bool HasOwner { get { return !Game.IsInMainMode; } }
		
		public Player Owner {
			get
			{
				// In main mode no owner is stored; Owner is only readable while visiting another
				// gym.
				if (Game.IsInMainMode)
					throw new Exception("Getting Gym's Owner in main mode not supported yet");
				return currentOwner;
			}
			set { currentOwner = value; }
		}
	}
}
