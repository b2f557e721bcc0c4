namespace AvatarStreetBasketball2
{
	/// <summary>
	/// How an Entity draws its model: the effect type it casts each mesh effect to and whether
	/// back faces are culled.
	/// </summary>
	public enum cTipoRender
	{
		normal,
		normalNoCulled,
		alphaTestCulled,
		alphaTestNoCulled,
		skinned,
		enviroment
	}
}
