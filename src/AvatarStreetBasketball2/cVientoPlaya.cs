using System;
using System.Collections.Generic;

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
			throw new NotImplementedException();
		}
	}
}
