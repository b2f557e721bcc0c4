using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace AvatarStreetBasketball2
{
	/// <summary>
	/// Snow flakes falling over the snow scene.
	/// </summary>
	public class CopoNieve : ParticleSystem3D
	{
		public CopoNieve(cBase dBase, List<ParticleSystem3D> listaParticulas) : base(dBase, listaParticulas) { }

		protected override void InitializeSettings(ParticleSettings settings)
		{
			// Emitted every frame at y 60 over the far edge (z 50): a flake falls about 4 a second, gently
			// speeding up, and drifts towards -z, so in its 10 seconds it reaches the ground (y about -5)
			// spread across the court (z about -25 when it lands). 60 a second for 10 seconds: 600 alive.
			settings.TextureName = "Particulas/copoNieve";
			settings.MaxParticles = 600;
			settings.Duration = TimeSpan.FromSeconds(10);
			settings.MinHorizontalVelocity = 0;
			settings.MaxHorizontalVelocity = 3;
			settings.MinVerticalVelocity = -5;
			settings.MaxVerticalVelocity = -3;
			settings.Gravity = new Vector3(0, -0.5f, -1.5f);
			settings.EndVelocity = 1;
			settings.MinColor = new Color(225, 235, 255);
			settings.MaxColor = Color.White;
			settings.MinRotateSpeed = -1;
			settings.MaxRotateSpeed = 1;
			settings.MinStartSize = 0.4f;
			settings.MaxStartSize = 0.8f;
			settings.MinEndSize = 0.4f;
			settings.MaxEndSize = 0.8f;
		}
	}
}
