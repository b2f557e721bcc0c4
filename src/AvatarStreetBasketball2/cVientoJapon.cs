using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace AvatarStreetBasketball2
{
	/// <summary>
	/// Dust blown along the ground of the Japanese scene.
	/// </summary>
	public class cVientoJapon : ParticleSystem3D
	{
		public cVientoJapon(cBase dBase, List<ParticleSystem3D> listaParticulas) : base(dBase, listaParticulas) { }

		protected override void InitializeSettings(ParticleSettings settings)
		{
			// Dust in the colour of the scene's fog: from y -10 a puff rises to about y 10 and drifts from
			// z 30/40 to about z -24 in its 6 seconds, growing and fading. 60 a second for 6 seconds: 360 alive.
			settings.TextureName = "Particulas/viento";
			settings.MaxParticles = 360;
			settings.Duration = TimeSpan.FromSeconds(6);
			settings.MinHorizontalVelocity = 1;
			settings.MaxHorizontalVelocity = 3;
			settings.MinVerticalVelocity = 3;
			settings.MaxVerticalVelocity = 6;
			settings.Gravity = new Vector3(0, 0, -3);
			settings.EndVelocity = 0.5f;
			settings.MinColor = new Color(172, 118, 49, 60);
			settings.MaxColor = new Color(200, 150, 90, 120);
			settings.MinRotateSpeed = -0.5f;
			settings.MaxRotateSpeed = 0.5f;
			settings.MinStartSize = 5;
			settings.MaxStartSize = 8;
			settings.MinEndSize = 15;
			settings.MaxEndSize = 25;
		}
	}
}
