using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Xunit;

namespace AvatarStreetBasketball2.Tests
{
	public class ParticleTests
	{
		/// <summary>
		/// A system with no cBase: Update and AddParticle need no device, only Draw does.
		/// </summary>
		private class Sistema : ParticleSystem3D
		{
			public Sistema() : base(null, new List<ParticleSystem3D>()) { }

			protected override void InitializeSettings(ParticleSettings settings)
			{
				settings.MaxParticles = 3;
				settings.Duration = TimeSpan.FromSeconds(2);
				settings.MinHorizontalVelocity = 2;
				settings.MaxHorizontalVelocity = 2;
				settings.MinVerticalVelocity = 1;
				settings.MaxVerticalVelocity = 1;
				settings.Gravity = new Vector3(0, -10, 0);
				settings.EndVelocity = 0.5f;
			}

			public int Vivas { get { return particulas.Count; } }

			public Vector3 Posicion(int ii) { return particulas[ii].Posicion; }
		}

		private static GameTime Paso(double segundos)
		{
			return new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(segundos));
		}

		[Fact]
		public void ParticleMovesByItsSlowingVelocityAndGravityAndIsGoneAfterDuration()
		{
			Sistema sistema = new Sistema();
			Vector3 inicio = new Vector3(1, 2, 3);
			sistema.AddParticle(inicio, new Vector3(4, 0, 0));

			sistema.Update(Paso(0.5));

			// At 0.5 s of 2 the velocity has slowed linearly towards half: it covered 0.5 - 0.5 * 0.25 / 4
			// seconds' worth of its start velocity, (4, 1, 0) plus a random horizontal one of length 2.
			float recorrido = 0.5f - 0.5f * 0.25f / 4;
			Vector3 resto = sistema.Posicion(0) - inicio - new Vector3(4, 1, 0) * recorrido - new Vector3(0, -10, 0) * 0.125f;
			Assert.Equal(0, resto.Y, 4);
			Assert.Equal(2 * recorrido, resto.Length(), 4);

			sistema.Update(Paso(1));
			Assert.Equal(1, sistema.Vivas);
			sistema.Update(Paso(0.5));
			Assert.Equal(0, sistema.Vivas);
		}

		[Fact]
		public void NoMoreThanMaxParticlesLiveAtOnce()
		{
			Sistema sistema = new Sistema();
			for (int ii = 0; ii < 5; ii++)
				sistema.AddParticle(Vector3.Zero, Vector3.Zero);
			Assert.Equal(3, sistema.Vivas);

			sistema.Update(Paso(2));
			sistema.AddParticle(Vector3.Zero, Vector3.Zero);
			Assert.Equal(1, sistema.Vivas);
		}
	}
}
