// Stand-in for the console's gamer services (sign-in, trial and marketplace): these machines have none.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.GamerServices
{
	public class GamerServicesComponent : GameComponent
	{
		public GamerServicesComponent(Game game) : base(game)
		{
			throw new NotImplementedException();
		}
	}

	public static class Guide
	{
		public static bool IsTrialMode { get { throw new NotImplementedException(); } }
		public static bool IsVisible { get { throw new NotImplementedException(); } }

		public static void ShowMarketplace(PlayerIndex player)
		{
			throw new NotImplementedException();
		}

		public static void ShowSignIn(int paneCount, bool onlineOnly)
		{
			throw new NotImplementedException();
		}
	}

	public abstract class Gamer
	{
		public static IList<SignedInGamer> SignedInGamers { get { throw new NotImplementedException(); } }
	}

	public class SignedInGamer : Gamer
	{
		public PlayerIndex PlayerIndex { get { throw new NotImplementedException(); } }
		public GamerPrivileges Privileges { get { throw new NotImplementedException(); } }
	}

	public class GamerPrivileges
	{
		public bool AllowPurchaseContent { get { throw new NotImplementedException(); } }
	}
}

namespace Microsoft.Xna.Framework.Storage
{
}

namespace Microsoft.Xna.Framework.Net
{
}
