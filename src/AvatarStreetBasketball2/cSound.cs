using Microsoft.Xna.Framework.Audio;

namespace AvatarStreetBasketball2
{
	/// <summary>
	/// One sound effect of the game (Sonidos/&lt;name&gt;), played from its start by RestartAndPlay.
	/// </summary>
	public class cSound
	{
		private SoundEffectInstance instancia;

		/// <param name="unaVez">True: each RestartAndPlay plays the sound once (every caller: music is
		/// restarted by UpdateMusicas when it ends); false: it loops until Stop.</param>
		public cSound(cBase dBase, string name, bool unaVez)
		{
			instancia = dBase.game.Content.Load<SoundEffect>("Sonidos/" + name).CreateInstance();
			instancia.IsLooped = !unaVez;
		}

		public bool IsPlaying
		{
			get { return instancia.State == SoundState.Playing; }
		}

		/// <summary>
		/// Stops a running play of this sound and plays it again from its start.
		/// </summary>
		public void RestartAndPlay()
		{
			instancia.Stop();
			instancia.Play();
		}

		public void Stop()
		{
			instancia.Stop();
		}
	}
}
