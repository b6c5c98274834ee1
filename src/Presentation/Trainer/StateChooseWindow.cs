namespace GalraLio.MyGym.Presentation.Trainer
{
	/// <summary>
	/// The trainers window's states of a client slot.
	/// </summary>
	public static class StateChooseWindow
	{
		public static class QuestState
		{
			/// <summary>
			/// A client slot of a trainer: locked at his level, empty, training, or done with the
			/// quest.
			/// </summary>
			public enum TrainerClientType
			{
				Locked,
				Empty,
				InProgress,
				Done
			}
		}
	}
}
