using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarStreetBasketball2
{
	/// <summary>
	/// A HUD counter drawn character by character (digits and the letter b) with the textures
	/// Texturas/numero_0..9 and Texturas/numero_b, one digitSize cell each, in the 1024x768 layout.
	/// </summary>
	public class cCypher2D
	{
		/// <summary>
		/// Whether the position is the left edge or the centre of the value; vertically it is the centre.
		/// </summary>
		public enum cTipoReposicionado
		{
			left,
			center
		}

		public cTipoReposicionado tipoReposicionado = cTipoReposicionado.left;

		private Vector2 position;
		private Vector2 digitSize;
		private int digits;
		private string valor = "";
		private Dictionary<char, Texture2D> texturas = new Dictionary<char, Texture2D>();

		/// <summary>
		/// One image, moved and retextured for each character, that also holds the fading.
		/// </summary>
		private cObject2D cifra;

		/// <param name="digits">The most characters shown: a number beyond them shows as all nines
		/// (999999 for 6, the game's "no limit"), a longer string is cut to its first ones.</param>
		public cCypher2D(cBase dBase, Vector2 position, Vector2 digitSize, int digits)
		{
			this.position = position;
			this.digitSize = digitSize;
			this.digits = digits;
			foreach (char c in "0123456789b")
			{
				texturas[c] = dBase.game.Content.Load<Texture2D>("Texturas/numero_" + c);
			}
			cifra = new cObject2D(dBase, "numero_0", position, digitSize);
		}

		public void SetValue(int value)
		{
			valor = Math.Min(value, (int)Math.Pow(10, digits) - 1).ToString();
		}

		/// <summary>
		/// Digits and the letter b, as in "3b5" (baskets b shots).
		/// </summary>
		public void SetValueString(string value)
		{
			valor = value.Length > digits ? value.Substring(0, digits) : value;
		}

		public void IncrementarFading(float f)
		{
			cifra.IncrementarFading(f);
		}

		public void DecrementarFading(float f)
		{
			cifra.DecrementarFading(f);
		}

		public void Draw(SpriteBatch spriteBatch)
		{
			float izquierda = position.X;
			if (tipoReposicionado == cTipoReposicionado.center)
			{
				izquierda -= 0.5f * valor.Length * digitSize.X;
			}
			for (int ii = 0; ii < valor.Length; ii++)
			{
				cifra.Texture = texturas[valor[ii]];
				cifra.Position = new Vector2(izquierda + (ii + 0.5f) * digitSize.X, position.Y);
				cifra.Draw(spriteBatch);
			}
		}
	}
}
