using Microsoft.Xna.Framework;

namespace AvatarStreetBasketball2.Tests
{
	/// <summary>
	/// The least game that gives the game's classes a graphics device and the generated content.
	/// </summary>
	internal class JuegoDePrueba : Game
	{
		public JuegoDePrueba()
		{
			new GraphicsDeviceManager(this);
			Content.RootDirectory = "Content";
		}
	}
}
