using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace SkinnedModel
{
	/// <summary>
	/// The Tag of a skinned Model, or an asset of its own: its skeleton and its animation clips by name.
	/// </summary>
	public class SkinningData
	{
		public SkinningData(Dictionary<string, AnimationClip> animationClips, Matrix[] bindPose,
			Matrix[] inverseBindPose, int[] parents)
		{
			AnimationClips = animationClips;
			BindPose = bindPose;
			InverseBindPose = inverseBindPose;
			Parents = parents;
		}

		public Dictionary<string, AnimationClip> AnimationClips { get; private set; }

		/// <summary>
		/// The bone-local transform of each bone at rest.
		/// </summary>
		public Matrix[] BindPose { get; private set; }

		/// <summary>
		/// For each bone, the inverse of its model-space transform at rest.
		/// </summary>
		public Matrix[] InverseBindPose { get; private set; }

		/// <summary>
		/// The parent of each bone, -1 for the root; a parent comes before its children.
		/// </summary>
		public int[] Parents { get; private set; }
	}

	/// <summary>
	/// Reads SkinningData out of an XNB: the bone count, then per bone its bind pose, inverse bind
	/// pose and parent; the clip count, then per clip its name, duration in ticks and keyframes
	/// (bone, time in ticks, transform).
	/// </summary>
	public class SkinningDataReader : ContentTypeReader<SkinningData>
	{
		protected override SkinningData Read(ContentReader input, SkinningData existingInstance)
		{
			int boneCount = input.ReadInt32();
			Matrix[] bindPose = new Matrix[boneCount];
			Matrix[] inverseBindPose = new Matrix[boneCount];
			int[] parents = new int[boneCount];
			for (int i = 0; i < boneCount; i++)
			{
				bindPose[i] = input.ReadMatrix();
				inverseBindPose[i] = input.ReadMatrix();
				parents[i] = input.ReadInt32();
			}

			Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
			int clipCount = input.ReadInt32();
			for (int i = 0; i < clipCount; i++)
			{
				string name = input.ReadString();
				TimeSpan duration = new TimeSpan(input.ReadInt64());
				int keyframeCount = input.ReadInt32();
				List<Keyframe> keyframes = new List<Keyframe>(keyframeCount);
				for (int k = 0; k < keyframeCount; k++)
					keyframes.Add(new Keyframe(input.ReadInt32(), new TimeSpan(input.ReadInt64()), input.ReadMatrix()));
				clips.Add(name, new AnimationClip(duration, keyframes));
			}
			return new SkinningData(clips, bindPose, inverseBindPose, parents);
		}
	}
}
