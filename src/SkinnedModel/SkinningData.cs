using System;
using System.Collections.Generic;

namespace SkinnedModel
{
	/// <summary>
	/// The Tag of a skinned Model: its skeleton and its animation clips by name.
	/// </summary>
	public class SkinningData
	{
		public Dictionary<string, AnimationClip> AnimationClips
		{
			get { throw new NotImplementedException(); }
		}
	}
}
