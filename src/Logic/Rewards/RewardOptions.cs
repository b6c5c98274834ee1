/*
 * Pairs a reward with two optional points where its visual effects appear, a screen point for
 * particles and a world point for an explosion. OptionalPosition has a private constructor, so
 * every instance comes from its static members. Each of those members builds a new object on every
 * access. Activated says whether the effect is wanted.
 */
using UnityEngine;

namespace GalraLio.MyGym.Logic.Rewards
{
	public class RewardOptions
	{
		public Reward Reward { get; set; }
		/// <summary>
		/// These defaults are evaluated when the options object is created, so the mouse position
		/// is captured then, not when the reward is given.
		/// </summary>
		public OptionalPosition Particles { get; set; } = OptionalPosition.MouseScreenPosition;
		public OptionalPosition Explosion { get; set; } = OptionalPosition.MouseWorldPosition;
	}

	public class OptionalPosition
	{
		private OptionalPosition()
		{
		}

		/// <summary>
		/// Activated stays false and Position stays zero, meaning no effect.
		/// </summary>
		public static OptionalPosition Empty => new OptionalPosition();

		public static OptionalPosition MouseScreenPosition
		{
			get
			{
				var position = new OptionalPosition();
				position.Activated = true;
				position.Position = Input.mousePosition;
				return position;
			}
		}

		public static OptionalPosition MouseWorldPosition
		{
			get
			{
				var mouseCameraRay = Camera.main.ScreenPointToRay(Input.mousePosition);

				// The plane faces up through height 0.5, so the hit point always has y = 0.5.
				var upPlane = new Plane(Vector3.up, Vector3.up * 0.5f);
				float distanceToPlane;
				Vector3 position = Vector3.zero;

				// If the ray misses the plane, for example when it runs parallel to it, Position
				// stays at the origin but Activated is still set to true.
				if (upPlane.Raycast(mouseCameraRay, out distanceToPlane))
				{
					position = mouseCameraRay.GetPoint(distanceToPlane);
				}

				var optionalPosition = new OptionalPosition();
				optionalPosition.Activated = true;
				optionalPosition.Position = position;
				return optionalPosition;
			}
		}

		public static OptionalPosition AtPosition(Vector3 position)
		{
			var optionalPosition = new OptionalPosition();
			optionalPosition.Activated = true;
			optionalPosition.Position = position;
			return optionalPosition;
		}

		public bool Activated { get; set; }
		public Vector3 Position { get; set; }
	}
}
