using System;
using System.Collections.Generic;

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
			throw new NotImplementedException();
		}
	}
}
