using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace AvatarStreetBasketball2
{
	/// <summary>
	/// The fire trail of a ball thrown on a streak of five baskets.
	/// </summary>
	public class cEstelaBalon : ParticleSystem3D
	{
		public cEstelaBalon(cBase dBase, List<ParticleSystem3D> listaParticulas) : base(dBase, listaParticulas) { }

		protected override void InitializeSettings(ParticleSettings settings)
		{
			// Flames left at the ball every frame: each lives 0.4 seconds, rising about 1 unit while it
			// shrinks and fades, so the trail is a few balls long. 60 a second for 0.4 seconds: 24 alive.
			settings.TextureName = "Particulas/fuego";
			settings.MaxParticles = 30;
			settings.Duration = TimeSpan.FromSeconds(0.4);
			settings.MinHorizontalVelocity = 0;
			settings.MaxHorizontalVelocity = 1;
			settings.MinVerticalVelocity = 2;
			settings.MaxVerticalVelocity = 4;
			settings.Gravity = Vector3.Zero;
			settings.EndVelocity = 0.5f;
			settings.MinColor = new Color(255, 90, 0);
			settings.MaxColor = new Color(255, 220, 60);
			settings.MinRotateSpeed = -4;
			settings.MaxRotateSpeed = 4;
			settings.MinStartSize = 2;
			settings.MaxStartSize = 3;
			settings.MinEndSize = 0.5f;
			settings.MaxEndSize = 1;
		}
	}
}
