using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarStreetBasketball2
{
	/// <summary>
	/// The intro video, played as a sequence of frame textures Videos/&lt;name&gt;_0 .. _numFrames-1 on its
	/// own clock (real time since Play), drawn over the whole screen with alpha Fading. When it ends
	/// or is stopped, the frame it reached stays, for the callers to fade out.
	/// </summary>
	public class cVideo
	{
		private cBase dBase;
		private List<Texture2D> frames = new List<Texture2D>();
		private float framesPorSegundo;
		private int ultimoFrame;
		private int frameActual;
		private bool reproduciendo;
		private Stopwatch reloj = new Stopwatch();
		private float fading = 1;

		/// <param name="numFrames">Frames of the sequence (100).</param>
		/// <param name="framesPorSegundo">Frames a second (100 frames in 4 s: 25).</param>
		/// <param name="ultimoFrame">How many frames, from the first, play before the video ends (100: all).</param>
		public cVideo(cBase dBase, string name, int numFrames, float framesPorSegundo, int ultimoFrame)
		{
			this.dBase = dBase;
			for (int ii = 0; ii < numFrames; ii++)
			{
				frames.Add(dBase.game.Content.Load<Texture2D>("Videos/" + name + "_" + ii));
			}
			this.framesPorSegundo = framesPorSegundo;
			this.ultimoFrame = ultimoFrame;
		}

		/// <summary>
		/// Alpha, kept within 0..1.
		/// </summary>
		public float Fading
		{
			get { return fading; }
			set { fading = MathHelper.Clamp(value, 0, 1); }
		}

		/// <summary>
		/// Cada segundo: the step is f/1000, as cTextWriter's.
		/// </summary>
		public void DecrementarFading(float f)
		{
			Fading -= f / 1000;
		}

		public void Play()
		{
			frameActual = 0;
			reloj.Restart();
			reproduciendo = true;
		}

		public void Stop()
		{
			reproduciendo = false;
		}

		/// <summary>
		/// True from Play until the last frame has shown for its time, or Stop.
		/// </summary>
		public bool IsPlaying()
		{
			return reproduciendo;
		}

		public void Update()
		{
			if (!reproduciendo)
			{
				return;
			}
			frameActual = (int)(reloj.Elapsed.TotalSeconds * framesPorSegundo);
			if (frameActual >= ultimoFrame)
			{
				frameActual = ultimoFrame - 1;
				reproduciendo = false;
			}
		}

		public void Draw(SpriteBatch spriteBatch)
		{
			if (fading <= 0)
			{
				return;
			}
			spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
			spriteBatch.Draw(frames[frameActual], new Rectangle(0, 0, dBase.OriginalPPW, dBase.OriginalPPH), new Color(1f, 1f, 1f, fading));
			spriteBatch.End();
		}
	}
}
