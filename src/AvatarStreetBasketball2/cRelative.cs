namespace AvatarStreetBasketball2
{
	/// <summary>
	/// Where a cTextWriter anchors its line: Position2D is its left end, its centre or its right end.
	/// </summary>
	public enum cRelative
	{
		left,
		center,
		right
	}
}
