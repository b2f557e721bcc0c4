using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace AvatarStreetBasketball2
{
	/// <summary>
	/// Snow blown along the ground of the snow scene.
	/// </summary>
	public class cVientoNieve : ParticleSystem3D
	{
		public cVientoNieve(cBase dBase, List<ParticleSystem3D> listaParticulas) : base(dBase, listaParticulas) { }

		protected override void InitializeSettings(ParticleSettings settings)
		{
			// Gusts of powder snow: from y -10, under the floor, a puff rises to about y 9 and is blown
			// from z 30/40 to about z -30 in its 5 seconds, growing and fading. 60 a second for 5 seconds: 300 alive.
			settings.TextureName = "Particulas/viento";
			settings.MaxParticles = 300;
			settings.Duration = TimeSpan.FromSeconds(5);
			settings.MinHorizontalVelocity = 1;
			settings.MaxHorizontalVelocity = 4;
			settings.MinVerticalVelocity = 4;
			settings.MaxVerticalVelocity = 7;
			settings.Gravity = new Vector3(0, 0, -5);
			settings.EndVelocity = 0.4f;
			settings.MinColor = new Color(235, 245, 255, 80);
			settings.MaxColor = new Color(255, 255, 255, 140);
			settings.MinRotateSpeed = -1;
			settings.MaxRotateSpeed = 1;
			settings.MinStartSize = 4;
			settings.MaxStartSize = 6;
			settings.MinEndSize = 12;
			settings.MaxEndSize = 20;
		}
	}
}
