using System;
using Microsoft.Xna.Framework;

namespace AvatarStreetBasketball2
{
	/// <summary>
	/// Countdown in seconds: Update takes each frame's seconds off ActualTime, down to 0 and not below.
	/// A new timer is at 0.
	/// </summary>
	public class cTimer
	{
		/// <summary>
		/// Seconds left.
		/// </summary>
		public float ActualTime { get; set; }

		public bool GetZero()
		{
			return ActualTime <= 0;
		}

		public void Update(GameTime gameTime)
		{
			ActualTime = Math.Max(0, ActualTime - (float)gameTime.ElapsedGameTime.TotalSeconds);
		}
	}
}
