using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarStreetBasketball2
{
	/// <summary>
	/// A 3D particle system: each subclass fills its ParticleSettings. Update moves every particle on the CPU
	/// whether the system is enabled or not, so a hidden system empties out; Draw shows them, only while
	/// enabled, as textured quads facing the camera.
	/// </summary>
	public abstract class ParticleSystem3D
	{
		/// <summary>
		/// One live particle: what it was given when born, its age in seconds and how it looks now.
		/// </summary>
		protected class Particula
		{
			public Vector3 PosicionInicial, Velocidad, Posicion;
			public float Edad, VelocidadGiro, Giro, TamanoInicial, TamanoFinal, Tamano;
			public Color ColorInicial, Color;
		}

		public bool enabled = true;

		/// <summary>
		/// The live particles, oldest first.
		/// </summary>
		protected List<Particula> particulas = new List<Particula>();

		private cBase dBase;
		private ParticleSettings settings = new ParticleSettings();
		private Random random = new Random();
		private VertexPositionColorTexture[] vertices;
		private BasicEffect efecto;
		private Matrix view, projection;

		protected ParticleSystem3D(cBase dBase, List<ParticleSystem3D> listaParticulas)
		{
			this.dBase = dBase;
			listaParticulas.Add(this);
			InitializeSettings(settings);
			vertices = new VertexPositionColorTexture[6 * settings.MaxParticles];
		}

		protected abstract void InitializeSettings(ParticleSettings settings);

		/// <summary>
		/// Adds a particle at position with velocity plus the settings' random horizontal (any direction in the
		/// XZ plane) and vertical velocities; does nothing while MaxParticles are alive.
		/// </summary>
		public void AddParticle(Vector3 position, Vector3 velocity)
		{
			if (particulas.Count >= settings.MaxParticles)
				return;
			float angulo = Azar(0, MathHelper.TwoPi);
			float horizontal = Azar(settings.MinHorizontalVelocity, settings.MaxHorizontalVelocity);
			velocity += new Vector3(horizontal * (float)Math.Cos(angulo), Azar(settings.MinVerticalVelocity, settings.MaxVerticalVelocity),
				horizontal * (float)Math.Sin(angulo));
			float tamano = Azar(settings.MinStartSize, settings.MaxStartSize);
			Color color = Color.Lerp(settings.MinColor, settings.MaxColor, (float)random.NextDouble());
			particulas.Add(new Particula
			{
				PosicionInicial = position, Velocidad = velocity, Posicion = position,
				VelocidadGiro = Azar(settings.MinRotateSpeed, settings.MaxRotateSpeed),
				TamanoInicial = tamano, Tamano = tamano, TamanoFinal = Azar(settings.MinEndSize, settings.MaxEndSize),
				ColorInicial = color, Color = color
			});
		}

		private float Azar(float min, float max)
		{
			return MathHelper.Lerp(min, max, (float)random.NextDouble());
		}

		public void SetCamera(Matrix view, Matrix projection)
		{
			this.view = view;
			this.projection = projection;
		}

		/// <summary>
		/// Ages the particles, drops those that reached Duration and places the others.
		/// </summary>
		public void Update(GameTime gameTime)
		{
			float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;
			float duracion = (float)settings.Duration.TotalSeconds;
			foreach (Particula p in particulas)
				p.Edad += dt;
			particulas.RemoveAll(p => p.Edad >= duracion);
			foreach (Particula p in particulas)
			{
				float t = p.Edad, vida = t / duracion;
				// The start velocity falls linearly to EndVelocity times itself over the life, so the particle
				// covers its integral; gravity is a constant acceleration.
				p.Posicion = p.PosicionInicial + p.Velocidad * (t + (settings.EndVelocity - 1) * t * vida / 2) + settings.Gravity * t * t / 2;
				p.Giro = p.VelocidadGiro * t;
				p.Tamano = MathHelper.Lerp(p.TamanoInicial, p.TamanoFinal, vida);
				p.Color = p.ColorInicial;
				p.Color.A = (byte)(p.ColorInicial.A * (1 - vida));
			}
		}

		/// <summary>
		/// Draws the particles as quads in the camera's plane with alpha blending, reading depth without writing
		/// it; the device's blend, depth and rasterizer states are put back afterwards.
		/// </summary>
		public void Draw()
		{
			if (!enabled || particulas.Count == 0)
				return;
			GraphicsDevice device = dBase.game.GraphicsDevice;
			if (efecto == null)
			{
				efecto = new BasicEffect(device);
				efecto.TextureEnabled = true;
				efecto.VertexColorEnabled = true;
				efecto.Texture = dBase.game.Content.Load<Texture2D>(settings.TextureName);
			}
			// The camera's right and up axes are those of the inverse view.
			Matrix camara = Matrix.Invert(view);
			for (int ii = 0; ii < particulas.Count; ii++)
			{
				Particula p = particulas[ii];
				float c = (float)Math.Cos(p.Giro) * p.Tamano / 2, s = (float)Math.Sin(p.Giro) * p.Tamano / 2;
				Vector3 a = c * camara.Right + s * camara.Up, b = c * camara.Up - s * camara.Right;
				VertexPositionColorTexture abajo = new VertexPositionColorTexture(p.Posicion - a - b, p.Color, new Vector2(0, 1));
				VertexPositionColorTexture arriba = new VertexPositionColorTexture(p.Posicion + a + b, p.Color, new Vector2(1, 0));
				vertices[6 * ii] = abajo;
				vertices[6 * ii + 1] = new VertexPositionColorTexture(p.Posicion + a - b, p.Color, new Vector2(1, 1));
				vertices[6 * ii + 2] = arriba;
				vertices[6 * ii + 3] = abajo;
				vertices[6 * ii + 4] = arriba;
				vertices[6 * ii + 5] = new VertexPositionColorTexture(p.Posicion - a + b, p.Color, new Vector2(0, 0));
			}
			BlendState blend = device.BlendState;
			DepthStencilState depth = device.DepthStencilState;
			RasterizerState rasterizer = device.RasterizerState;
			device.BlendState = BlendState.NonPremultiplied;
			device.DepthStencilState = DepthStencilState.DepthRead;
			device.RasterizerState = RasterizerState.CullNone;
			efecto.View = view;
			efecto.Projection = projection;
			efecto.CurrentTechnique.Passes[0].Apply();
			device.DrawUserPrimitives(PrimitiveType.TriangleList, vertices, 0, 2 * particulas.Count);
			device.BlendState = blend;
			device.DepthStencilState = depth;
			device.RasterizerState = rasterizer;
		}
	}
}
