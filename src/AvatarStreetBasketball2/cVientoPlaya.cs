using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace AvatarStreetBasketball2
{
	/// <summary>
	/// Sand blown along the ground of the beach scene.
	/// </summary>
	public class cVientoPlaya : ParticleSystem3D
	{
		public cVientoPlaya(cBase dBase, List<ParticleSystem3D> listaParticulas) : base(dBase, listaParticulas) { }

		protected override void InitializeSettings(ParticleSettings settings)
		{
			// Blown sand: the emitters are on the near side (z -30/-40, y -12), so the wind blows towards +z;
			// a puff rises to about y 6 and reaches about z 24 in its 6 seconds. 60 a second for 6 seconds: 360 alive.
			settings.TextureName = "Particulas/viento";
			settings.MaxParticles = 360;
			settings.Duration = TimeSpan.FromSeconds(6);
			settings.MinHorizontalVelocity = 1;
			settings.MaxHorizontalVelocity = 3;
			settings.MinVerticalVelocity = 3;
			settings.MaxVerticalVelocity = 5;
			settings.Gravity = new Vector3(0, 0, 3);
			settings.EndVelocity = 0.5f;
			settings.MinColor = new Color(225, 200, 150, 60);
			settings.MaxColor = new Color(245, 225, 180, 110);
			settings.MinRotateSpeed = -0.5f;
			settings.MaxRotateSpeed = 0.5f;
			settings.MinStartSize = 5;
			settings.MaxStartSize = 8;
			settings.MinEndSize = 15;
			settings.MaxEndSize = 25;
		}
	}
}
