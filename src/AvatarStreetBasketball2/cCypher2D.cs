using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarStreetBasketball2
{
	/// <summary>
	/// A HUD counter drawn digit by digit.
	/// </summary>
	public class cCypher2D
	{
		public enum cTipoReposicionado
		{
			left,
			center
		}

		public cTipoReposicionado tipoReposicionado = cTipoReposicionado.left;

		public cCypher2D(cBase dBase, Vector2 position, Vector2 digitSize, int digits)
		{
			throw new NotImplementedException();
		}

		public void SetValue(int value)
		{
			throw new NotImplementedException();
		}

		public void SetValueString(string value)
		{
			throw new NotImplementedException();
		}

		public void IncrementarFading(float f)
		{
			throw new NotImplementedException();
		}

		public void DecrementarFading(float f)
		{
			throw new NotImplementedException();
		}

		public void Draw(SpriteBatch spriteBatch)
		{
			throw new NotImplementedException();
		}
	}
}
