namespace SkinnedModel
{
	/// <summary>
	/// One animation of a skinned model.
	/// </summary>
	public class AnimationClip
	{
	}
}
