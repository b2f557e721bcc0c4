namespace AvatarStreetBasketball2
{
	/// <summary>
	/// Handed to cAvatar and cBalon, which keep nothing of it: every sound is a cSound of its own.
	/// </summary>
	public class SoundManager
	{
	}
}
