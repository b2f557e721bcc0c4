using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace AvatarStreetBasketball2
{
	/// <summary>
	/// Mist blown along the ground of the graveyard scene.
	/// </summary>
	public class cVientoCementerio : ParticleSystem3D
	{
		public cVientoCementerio(cBase dBase, List<ParticleSystem3D> listaParticulas) : base(dBase, listaParticulas) { }

		protected override void InitializeSettings(ParticleSettings settings)
		{
			// Slow grey mist: from y -10 a wide puff creeps up to about y 8 and from z 30/40 to about z -34
			// in its 8 seconds, turning little. 60 a second for 8 seconds: 480 alive.
			settings.TextureName = "Particulas/viento";
			settings.MaxParticles = 480;
			settings.Duration = TimeSpan.FromSeconds(8);
			settings.MinHorizontalVelocity = 0.5f;
			settings.MaxHorizontalVelocity = 2;
			settings.MinVerticalVelocity = 2;
			settings.MaxVerticalVelocity = 4;
			settings.Gravity = new Vector3(0, 0, -2);
			settings.EndVelocity = 0.5f;
			settings.MinColor = new Color(110, 115, 110, 50);
			settings.MaxColor = new Color(160, 165, 155, 100);
			settings.MinRotateSpeed = -0.3f;
			settings.MaxRotateSpeed = 0.3f;
			settings.MinStartSize = 8;
			settings.MaxStartSize = 12;
			settings.MinEndSize = 25;
			settings.MaxEndSize = 40;
		}
	}
}
