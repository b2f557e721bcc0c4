using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarStreetBasketball2
{
	/// <summary>
	/// A full-colour image of the 2D layer (Texturas/&lt;texture&gt;), placed by its centre in the 1024x768
	/// layout (y negative downwards, cBase.ConvertToSC) and drawn with alpha Fading.
	/// </summary>
	public class cObject2D
	{
		/// <summary>
		/// Multiplies the screen by the texture, blended by the sprite's alpha: white leaves the scene as
		/// it is, the black shadows darken it by Fading.
		/// </summary>
		private static readonly BlendState multiplicar = new BlendState
		{
			ColorSourceBlend = Blend.DestinationColor,
			ColorDestinationBlend = Blend.InverseSourceAlpha,
			AlphaSourceBlend = Blend.Zero,
			AlphaDestinationBlend = Blend.One
		};

		private cBase dBase;
		private Vector2 position;
		private Vector2 size;
		private float fading = 1;
		private float maxFading = 1;

		public cObject2D(cBase dBase, string texture, Vector2 position, Vector2 size)
		{
			this.dBase = dBase;
			Texture = dBase.game.Content.Load<Texture2D>("Texturas/" + texture);
			this.position = position;
			this.size = size;
		}

		/// <summary>
		/// Alpha, kept within 0..MaxFading.
		/// </summary>
		public float Fading
		{
			get { return fading; }
			set { fading = MathHelper.Clamp(value, 0, maxFading); }
		}

		public float MaxFading
		{
			get { return maxFading; }
			set
			{
				maxFading = value;
				fading = Math.Min(fading, maxFading);
			}
		}

		public Texture2D Texture { get; set; }

		public Vector2 Position
		{
			set { position = value; }
		}

		/// <summary>
		/// Cada segundo: the step is f/1000, as cTextWriter's.
		/// </summary>
		public void IncrementarFading(float f)
		{
			Fading += f / 1000;
		}

		/// <summary>
		/// Cada segundo: the step is f/1000, as cTextWriter's.
		/// </summary>
		public void DecrementarFading(float f)
		{
			Fading -= f / 1000;
		}

		/// <summary>
		/// Opens and closes its own batch, so it must not be called while another Begin is active.
		/// </summary>
		public void Draw(SpriteBatch spriteBatch)
		{
			if (fading <= 0)
			{
				return;
			}
			Vector2 escala = new Vector2(dBase.OriginalPPW * size.X / 1024f / Texture.Width, dBase.OriginalPPH * size.Y / 768f / Texture.Height);
			spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.NonPremultiplied);
			spriteBatch.Draw(Texture, dBase.ConvertToSC(position), null, new Color(1f, 1f, 1f, fading), 0, new Vector2(Texture.Width, Texture.Height) / 2, escala, SpriteEffects.None, 0);
			spriteBatch.End();
		}

		/// <summary>
		/// Draws the texture (the shadow render target: black shadows on white) over the whole screen,
		/// darkening the scene under the shadows by Fading.
		/// </summary>
		public void DrawRTT(SpriteBatch spriteBatch)
		{
			spriteBatch.Begin(SpriteSortMode.Deferred, multiplicar);
			spriteBatch.Draw(Texture, new Rectangle(0, 0, dBase.OriginalPPW, dBase.OriginalPPH), Color.White * fading);
			spriteBatch.End();
		}
	}
}
