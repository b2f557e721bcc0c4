using System;
using System.Collections.Generic;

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
			throw new NotImplementedException();
		}
	}
}
