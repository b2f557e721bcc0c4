using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace SkinnedModel
{
	/// <summary>
	/// One animation of a skinned model: its length and its keyframes, sorted by time.
	/// </summary>
	public class AnimationClip
	{
		public AnimationClip(TimeSpan duration, List<Keyframe> keyframes)
		{
			Duration = duration;
			Keyframes = keyframes;
		}

		public TimeSpan Duration { get; private set; }

		public List<Keyframe> Keyframes { get; private set; }
	}

	/// <summary>
	/// The bone-local transform of one bone from a given time of its clip on.
	/// </summary>
	public class Keyframe
	{
		public Keyframe(int bone, TimeSpan time, Matrix transform)
		{
			Bone = bone;
			Time = time;
			Transform = transform;
		}

		public int Bone { get; private set; }

		public TimeSpan Time { get; private set; }

		public Matrix Transform { get; private set; }
	}
}
