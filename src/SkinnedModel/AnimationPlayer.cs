using System;
using Microsoft.Xna.Framework;

namespace SkinnedModel
{
	/// <summary>
	/// Plays the clips of a SkinningData and hands out the bone matrices of the current pose.
	/// </summary>
	public class AnimationPlayer
	{
		public AnimationPlayer(SkinningData skinningData)
		{
			throw new NotImplementedException();
		}

		public AnimationClip CurrentClip
		{
			get { throw new NotImplementedException(); }
		}

		public bool EndState
		{
			get { throw new NotImplementedException(); }
		}

		public Matrix[] SkinTransforms
		{
			get { throw new NotImplementedException(); }
		}

		public void StartClip(AnimationClip clip)
		{
			throw new NotImplementedException();
		}

		public void Update(TimeSpan time, bool relativeToCurrentTime, Matrix rootTransform)
		{
			throw new NotImplementedException();
		}

		public void UpdateUntilEnd(TimeSpan time, bool relativeToCurrentTime, Matrix rootTransform)
		{
			throw new NotImplementedException();
		}
	}
}
