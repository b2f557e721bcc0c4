using System;
using Microsoft.Xna.Framework;

namespace AvatarStreetBasketball2
{
	/// <summary>
	/// What a particle system emits: its texture, how many particles, how long they live and how
	/// they move, turn, grow and colour.
	/// </summary>
	public class ParticleSettings
	{
		public string TextureName = null;
		public int MaxParticles = 100;
		public TimeSpan Duration = TimeSpan.FromSeconds(1);
		public float MinHorizontalVelocity = 0;
		public float MaxHorizontalVelocity = 0;
		public float MinVerticalVelocity = 0;
		public float MaxVerticalVelocity = 0;
		public Vector3 Gravity = Vector3.Zero;
		public float EndVelocity = 1;
		public Color MinColor = Color.White;
		public Color MaxColor = Color.White;
		public float MinRotateSpeed = 0;
		public float MaxRotateSpeed = 0;
		public float MinStartSize = 1;
		public float MaxStartSize = 1;
		public float MinEndSize = 1;
		public float MaxEndSize = 1;
	}
}
