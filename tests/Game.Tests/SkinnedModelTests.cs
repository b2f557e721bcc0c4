/*
 * Checks the skinned-animation player against a hand-built two-bone clip, then loads a
 * content-built skinned model and avatar animation data through a test game. The first test drives
 * one player through looping playback, playback that holds at the clip end, and a restart; the
 * second feeds loaded skinning data into a player and the model's effect.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SkinnedModel;
using Xunit;

namespace AvatarStreetBasketball2.Tests
{
	public class SkinnedModelTests
	{
		/// <summary>
		/// Two bones; bone 1 is at x 1 from 0 s and at x 2 from 0.5 s of a 1 s clip.
		/// </summary>
		private static AnimationPlayer StartedPlayer(out AnimationClip clip)
		{
			clip = new AnimationClip(TimeSpan.FromSeconds(1), new List<Keyframe>
			{
				new Keyframe(1, TimeSpan.Zero, Matrix.CreateTranslation(1, 0, 0)),
				new Keyframe(1, TimeSpan.FromSeconds(0.5), Matrix.CreateTranslation(2, 0, 0))
			});
			SkinningData data = new SkinningData(new Dictionary<string, AnimationClip> { { "clip", clip } },
				new[] { Matrix.Identity, Matrix.Identity },
				new[] { Matrix.Identity, Matrix.CreateTranslation(-1, 0, 0) },
				new[] { -1, 0 });
			AnimationPlayer player = new AnimationPlayer(data);
			player.StartClip(clip);
			return player;
		}

		[Fact]
		public void UpdateLoopsWhileUpdateUntilEndStopsAtTheEnd()
		{
			AnimationClip clip;
			AnimationPlayer player = StartedPlayer(out clip);
			Matrix root = Matrix.CreateTranslation(0, 0, 5);

			player.Update(TimeSpan.FromSeconds(0.75), true, root);
			// At 0.75 s the 0.5 s keyframe is the latest one reached, giving x 2.
			Assert.Equal(new Vector3(2, 0, 0), player.BoneTransforms[1].Translation);
			player.Update(TimeSpan.FromSeconds(0.5), true, root);
			// Looping wraps 1.25 s to 0.25 s, back to the first keyframe: world is (1,0,5), and
			// minus one on x gives skin (0,0,5).
			Assert.Equal(new Vector3(1, 0, 0), player.BoneTransforms[1].Translation);
			Assert.Equal(new Vector3(0, 0, 5), player.SkinTransforms[1].Translation);
			Assert.False(player.EndState);

			player.StartClip(clip);
			player.UpdateUntilEnd(TimeSpan.FromSeconds(0.75), true, root);
			Assert.False(player.EndState);
			// Passing 1.25 s now keeps the last pose instead of wrapping and sets the end flag;
			// world (2,0,5) becomes skin (1,0,5).
			player.UpdateUntilEnd(TimeSpan.FromSeconds(0.5), true, root);
			Assert.True(player.EndState);
			Assert.Equal(new Vector3(2, 0, 0), player.BoneTransforms[1].Translation);
			Assert.Equal(new Vector3(1, 0, 5), player.SkinTransforms[1].Translation);

			// Restarting must clear the end flag left by the previous run.
			player.StartClip(clip);
			Assert.False(player.EndState);
			Assert.Same(clip, player.CurrentClip);
		}

		[Fact]
		public void GeneratedSkinnedModelAndAvatarClipsLoadThroughTheContentManager()
		{
			using (JuegoDePrueba game = new JuegoDePrueba())
			{
				game.RunOneFrame();

				Model canasta = game.Content.Load<Model>("Mallas/canasta_0");
				SkinningData tag = Assert.IsType<SkinningData>(canasta.Tag);
				SkinnedEffect effect = Assert.IsType<SkinnedEffect>(canasta.Meshes[0].MeshParts[0].Effect);
				Assert.NotNull(effect.Texture);
				AnimationPlayer player = new AnimationPlayer(tag);
				player.StartClip(tag.AnimationClips["moverred"]);
				// Five seconds is expected to run past the end of this clip, so the end flag must
				// be set.
				player.UpdateUntilEnd(TimeSpan.FromSeconds(5), true, Matrix.Identity);
				Assert.True(player.EndState);
				effect.SetBoneTransforms(player.SkinTransforms);

				SkinningData avatar = game.Content.Load<SkinningData>("Animaciones/avatar");
				Assert.Equal(71, avatar.BindPose.Length);
				// Every name in the avatar action enum must have a clip of the same name with a
				// positive duration; the name is passed as the failure message.
				foreach (string action in Enum.GetNames(typeof(cManejadorAnimacionesAvatar.cAnimationAction)))
					Assert.True(avatar.AnimationClips[action].Duration > TimeSpan.Zero, action);
			}
		}
	}
}
