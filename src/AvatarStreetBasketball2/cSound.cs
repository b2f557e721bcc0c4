using System;

namespace AvatarStreetBasketball2
{
	/// <summary>
	/// One sound effect of the game, played from its start by RestartAndPlay.
	/// </summary>
	public class cSound
	{
		public cSound(cBase dBase, string name, bool unaVez)
		{
			throw new NotImplementedException();
		}

		public bool IsPlaying
		{
			get { throw new NotImplementedException(); }
		}

		public void RestartAndPlay()
		{
			throw new NotImplementedException();
		}

		public void Stop()
		{
			throw new NotImplementedException();
		}
	}
}
