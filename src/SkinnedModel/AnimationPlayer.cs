using System;
using Microsoft.Xna.Framework;

namespace SkinnedModel
{
	/// <summary>
	/// Plays the clips of a SkinningData and hands out the bone matrices of the current pose.
	/// </summary>
	public class AnimationPlayer
	{
		private SkinningData skinningData;
		private TimeSpan currentTime;
		private Matrix[] worldTransforms;

		public AnimationPlayer(SkinningData skinningData)
		{
			this.skinningData = skinningData;
			BoneTransforms = (Matrix[])skinningData.BindPose.Clone();
			SkinTransforms = new Matrix[BoneTransforms.Length];
			worldTransforms = new Matrix[BoneTransforms.Length];
		}

		/// <summary>
		/// Null until the first StartClip.
		/// </summary>
		public AnimationClip CurrentClip { get; private set; }

		/// <summary>
		/// True once UpdateUntilEnd has reached the end of the clip; StartClip clears it.
		/// </summary>
		public bool EndState { get; private set; }

		/// <summary>
		/// The bone-local transform of each bone in the current pose.
		/// </summary>
		public Matrix[] BoneTransforms { get; private set; }

		/// <summary>
		/// Each bone's inverse bind pose times its world transform, for SkinnedEffect.SetBoneTransforms.
		/// </summary>
		public Matrix[] SkinTransforms { get; private set; }

		public void StartClip(AnimationClip clip)
		{
			CurrentClip = clip;
			currentTime = TimeSpan.Zero;
			EndState = false;
		}

		/// <summary>
		/// Moves to the given time (or by it, if relativeToCurrentTime), wrapping at the clip's end.
		/// </summary>
		public void Update(TimeSpan time, bool relativeToCurrentTime, Matrix rootTransform)
		{
			if (relativeToCurrentTime)
				time += currentTime;
			if (CurrentClip.Duration > TimeSpan.Zero)
				time = TimeSpan.FromTicks(time.Ticks % CurrentClip.Duration.Ticks);
			Pose(time, rootTransform);
		}

		/// <summary>
		/// Like Update, but stops at the clip's end and then sets EndState.
		/// </summary>
		public void UpdateUntilEnd(TimeSpan time, bool relativeToCurrentTime, Matrix rootTransform)
		{
			if (relativeToCurrentTime)
				time += currentTime;
			if (time >= CurrentClip.Duration)
			{
				time = CurrentClip.Duration;
				EndState = true;
			}
			Pose(time, rootTransform);
		}

		/// <summary>
		/// Each bone takes its last keyframe at or before the time (its bind pose if none), then the
		/// skin transforms are built from the root down.
		/// </summary>
		private void Pose(TimeSpan time, Matrix rootTransform)
		{
			currentTime = time;
			skinningData.BindPose.CopyTo(BoneTransforms, 0);
			foreach (Keyframe keyframe in CurrentClip.Keyframes)
			{
				if (keyframe.Time > time)
					break;
				BoneTransforms[keyframe.Bone] = keyframe.Transform;
			}

			for (int bone = 0; bone < BoneTransforms.Length; bone++)
			{
				int parent = skinningData.Parents[bone];
				worldTransforms[bone] = BoneTransforms[bone] * (parent < 0 ? rootTransform : worldTransforms[parent]);
				SkinTransforms[bone] = skinningData.InverseBindPose[bone] * worldTransforms[bone];
			}
		}
	}
}
