// Stand-in for the console's gamer services (sign-in, trial and marketplace): these machines have none.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.GamerServices
{
	/// <summary>
	/// Nothing to pump here; it only remembers the game, whose GraphicsDevice the avatar stand-in draws with.
	/// </summary>
	public class GamerServicesComponent : GameComponent
	{
		/// <summary>
		/// The game the last GamerServicesComponent was made for.
		/// </summary>
		internal static Game CurrentGame;

		public GamerServicesComponent(Game game) : base(game)
		{
			CurrentGame = game;
		}
	}

	/// <summary>
	/// The console's overlay: never shown here, and nothing is bought through it.
	/// </summary>
	public static class Guide
	{
		/// <summary>
		/// True: this copy is unpaid. Only a test sets it, to play as a bought copy.
		/// </summary>
		public static bool IsTrialMode { get; set; } = true;

		public static bool IsVisible { get { return false; } }

		/// <summary>
		/// Buys nothing: the trial stays on.
		/// </summary>
		public static void ShowMarketplace(PlayerIndex player)
		{
		}

		/// <summary>
		/// Signs nobody in.
		/// </summary>
		public static void ShowSignIn(int paneCount, bool onlineOnly)
		{
		}
	}

	public abstract class Gamer
	{
		private static readonly SignedInGamer[] localProfile = { new SignedInGamer() };

		/// <summary>
		/// True while the one local profile is signed in. Only a test sets it, to play as a guest.
		/// </summary>
		public static bool LocalProfileSignedIn { get; set; } = true;

		/// <summary>
		/// The local profile while it is signed in, else none.
		/// </summary>
		public static IList<SignedInGamer> SignedInGamers
		{
			get { return LocalProfileSignedIn ? localProfile : Array.Empty<SignedInGamer>(); }
		}
	}

	/// <summary>
	/// The local profile: signed in on the first pad and allowed to buy.
	/// </summary>
	public class SignedInGamer : Gamer
	{
		private static readonly GamerPrivileges privileges = new GamerPrivileges();

		internal SignedInGamer()
		{
		}

		public PlayerIndex PlayerIndex { get { return PlayerIndex.One; } }
		public GamerPrivileges Privileges { get { return privileges; } }
	}

	public class GamerPrivileges
	{
		public bool AllowPurchaseContent { get { return true; } }
	}
}

namespace Microsoft.Xna.Framework.Storage
{
}

namespace Microsoft.Xna.Framework.Net
{
}
