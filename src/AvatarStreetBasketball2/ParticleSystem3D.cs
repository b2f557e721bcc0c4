using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace AvatarStreetBasketball2
{
	/// <summary>
	/// A 3D particle system: each subclass fills its ParticleSettings.
	/// </summary>
	public abstract class ParticleSystem3D
	{
		public bool enabled = true;

		protected ParticleSystem3D(cBase dBase, List<ParticleSystem3D> listaParticulas)
		{
			throw new NotImplementedException();
		}

		protected abstract void InitializeSettings(ParticleSettings settings);

		public void AddParticle(Vector3 position, Vector3 velocity)
		{
			throw new NotImplementedException();
		}

		public void SetCamera(Matrix view, Matrix projection)
		{
			throw new NotImplementedException();
		}

		public void Update(GameTime gameTime)
		{
			throw new NotImplementedException();
		}

		public void Draw()
		{
			throw new NotImplementedException();
		}
	}
}
