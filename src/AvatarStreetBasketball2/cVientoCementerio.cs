using System;
using System.Collections.Generic;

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
			throw new NotImplementedException();
		}
	}
}
