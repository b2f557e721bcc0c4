using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarStreetBasketball2
{
	/// <summary>
	/// A full-colour image of the 2D layer, placed by its centre in the 1024x768 layout.
	/// </summary>
	public class cObject2D
	{
		public cObject2D(cBase dBase, string texture, Vector2 position, Vector2 size)
		{
			throw new NotImplementedException();
		}

		public float Fading
		{
			get { throw new NotImplementedException(); }
			set { throw new NotImplementedException(); }
		}

		public float MaxFading
		{
			get { throw new NotImplementedException(); }
			set { throw new NotImplementedException(); }
		}

		public Texture2D Texture
		{
			get { throw new NotImplementedException(); }
			set { throw new NotImplementedException(); }
		}

		public Vector2 Position
		{
			set { throw new NotImplementedException(); }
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

		public void DrawRTT(SpriteBatch spriteBatch)
		{
			throw new NotImplementedException();
		}
	}
}
