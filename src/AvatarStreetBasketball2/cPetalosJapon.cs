using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace AvatarStreetBasketball2
{
	/// <summary>
	/// Petals falling over the Japanese scene.
	/// </summary>
	public class cPetalosJapon : ParticleSystem3D
	{
		public cPetalosJapon(cBase dBase, List<ParticleSystem3D> listaParticulas) : base(dBase, listaParticulas) { }

		protected override void InitializeSettings(ParticleSettings settings)
		{
			// Like the snow, from y 60 over the far edge, but spinning fast and with a wider random sideways
			// speed, so the petals flutter as they fall; they land (y about 0) after 10 seconds, drifted
			// towards -z across the court. 60 a second for 10 seconds: 600 alive.
			settings.TextureName = "Particulas/petalo";
			settings.MaxParticles = 600;
			settings.Duration = TimeSpan.FromSeconds(10);
			settings.MinHorizontalVelocity = 1;
			settings.MaxHorizontalVelocity = 4;
			settings.MinVerticalVelocity = -4;
			settings.MaxVerticalVelocity = -2;
			settings.Gravity = new Vector3(0, -0.6f, -1.5f);
			settings.EndVelocity = 1;
			settings.MinColor = new Color(255, 160, 190);
			settings.MaxColor = new Color(255, 215, 230);
			settings.MinRotateSpeed = -3;
			settings.MaxRotateSpeed = 3;
			settings.MinStartSize = 0.6f;
			settings.MaxStartSize = 1;
			settings.MinEndSize = 0.6f;
			settings.MaxEndSize = 1;
		}
	}
}
