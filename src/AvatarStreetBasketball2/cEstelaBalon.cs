using System;
using System.Collections.Generic;

namespace AvatarStreetBasketball2
{
	/// <summary>
	/// The fire trail of a ball thrown on a streak of five baskets.
	/// </summary>
	public class cEstelaBalon : ParticleSystem3D
	{
		public cEstelaBalon(cBase dBase, List<ParticleSystem3D> listaParticulas) : base(dBase, listaParticulas) { }

		protected override void InitializeSettings(ParticleSettings settings)
		{
			throw new NotImplementedException();
		}
	}
}
