using System;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarStreetBasketball2
{
	/// <summary>
	/// The intro video, played as a sequence of frames.
	/// </summary>
	public class cVideo
	{
		public cVideo(cBase dBase, string name, int numFrames, float framesPorSegundo, int ultimoFrame)
		{
			throw new NotImplementedException();
		}

		public float Fading
		{
			get { throw new NotImplementedException(); }
			set { throw new NotImplementedException(); }
		}

		public void DecrementarFading(float f)
		{
			throw new NotImplementedException();
		}

		public void Play()
		{
			throw new NotImplementedException();
		}

		public void Stop()
		{
			throw new NotImplementedException();
		}

		public bool IsPlaying()
		{
			throw new NotImplementedException();
		}

		public void Update()
		{
			throw new NotImplementedException();
		}

		public void Draw(SpriteBatch spriteBatch)
		{
			throw new NotImplementedException();
		}
	}
}
