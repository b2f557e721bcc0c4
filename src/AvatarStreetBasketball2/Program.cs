#region Using Statements
#endregion

namespace AvatarStreetBasketball2
{
	/// <summary>
	/// The main class.
	/// </summary>
	static class Program
	{
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		static void Main(string[] args)
		{
			// The using block disposes the game once Run returns.
			using (AvatarBasket game = new AvatarBasket())
			{
				game.Run();
			}
		}
	}
}
