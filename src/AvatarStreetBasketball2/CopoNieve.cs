using System;
using System.Collections.Generic;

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
			throw new NotImplementedException();
		}
	}
}
