// Stand-in for the console's avatar system (a renderer these machines lack): a plain box stands for each figure.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.GamerServices
{
	public enum AvatarRendererState
	{
		Loading,
		Ready
	}

	public enum AvatarAnimationPreset
	{
		Celebrate,
		Clap,
		MaleLaugh,
		MaleSurprised,
		FemaleLaugh,
		FemaleShocked,
		Wave,
		FemaleConfused,
		FemaleIdleLookAround,
		FemaleIdleShiftWeight,
		Stand0,
		Stand1,
		Stand2,
		Stand3,
		Stand4,
		Stand5,
		Stand6,
		Stand7
	}

	public struct AvatarExpression
	{
	}

	/// <summary>
	/// Every description is valid and they are all alike: the box has no looks to describe.
	/// </summary>
	public class AvatarDescription
	{
		public bool IsValid { get { return true; } }

		public static AvatarDescription CreateRandom()
		{
			return new AvatarDescription();
		}

		/// <summary>
		/// Completes at once: the callback runs on the calling thread before this returns.
		/// </summary>
		public static IAsyncResult BeginGetFromGamer(Gamer gamer, AsyncCallback callback, object state)
		{
			TaskCompletionSource<AvatarDescription> done = new TaskCompletionSource<AvatarDescription>(state);
			done.SetResult(new AvatarDescription());
			if (callback != null)
				callback(done.Task);
			return done.Task;
		}

		public static AvatarDescription EndGetFromGamer(IAsyncResult result)
		{
			return ((Task<AvatarDescription>)result).Result;
		}
	}

	/// <summary>
	/// Draws an upright box of 0.5 x 1.8 x 0.3 avatar units standing on the origin of World, with one directional
	/// light. It draws with the GraphicsDevice of the game that GamerServicesComponent was made for.
	/// </summary>
	public class AvatarRenderer : IDisposable
	{
		public const int BoneCount = 71;

		/// <summary>
		/// The bone of the hand that holds the ball (cAvatar reads bone 49).
		/// </summary>
		private const int HandBone = 49;

		private static readonly Vector3 size = new Vector3(0.5f, 1.8f, 0.3f);
		private static readonly short[] indices = new short[36];
		private static readonly VertexPositionNormalTexture[] vertices = BuildBox();
		private static readonly Matrix[] bindPose = new Matrix[BoneCount];
		private static readonly int[] parentBones = new int[BoneCount];

		private readonly BasicEffect effect;

		static AvatarRenderer()
		{
			// Bone 0 is the root at the feet; every other bone hangs from it, at the root but for the hand.
			for (int i = 0; i < BoneCount; i++)
				bindPose[i] = Matrix.Identity;
			bindPose[HandBone] = Matrix.CreateTranslation(0, 1.2f, -0.3f);
			parentBones[0] = -1;
		}

		public AvatarRenderer(AvatarDescription description)
		{
			effect = new BasicEffect(GamerServicesComponent.CurrentGame.GraphicsDevice);
			effect.LightingEnabled = true;
			effect.DiffuseColor = new Vector3(0.3f, 0.5f, 0.9f);
		}

		/// <summary>
		/// Ready at once: there is nothing to load.
		/// </summary>
		public AvatarRendererState State { get { return AvatarRendererState.Ready; } }
		public Matrix World { get; set; } = Matrix.Identity;
		public Matrix View { get; set; } = Matrix.Identity;
		public Matrix Projection { get; set; } = Matrix.Identity;
		public Vector3 AmbientLightColor { get; set; } = new Vector3(0.4f);

		/// <summary>
		/// Points towards the light, as the game's values (mostly up) show.
		/// </summary>
		public Vector3 LightDirection { get; set; } = Vector3.Normalize(new Vector3(0.3f, 1, 0.6f));

		public IList<Matrix> BindPose { get { return bindPose; } }
		public IList<int> ParentBones { get { return parentBones; } }

		/// <summary>
		/// Draws the box at World; the bones and the expression are not shown.
		/// </summary>
		public void Draw(IList<Matrix> bones, AvatarExpression expression)
		{
			effect.World = World;
			effect.View = View;
			effect.Projection = Projection;
			effect.AmbientLightColor = AmbientLightColor;
			effect.DirectionalLight0.Enabled = true;
			effect.DirectionalLight0.DiffuseColor = new Vector3(0.6f);
			effect.DirectionalLight0.Direction = -LightDirection;
			GraphicsDevice device = effect.GraphicsDevice;
			device.DepthStencilState = DepthStencilState.Default;
			device.RasterizerState = RasterizerState.CullCounterClockwise;
			effect.CurrentTechnique.Passes[0].Apply();
			device.DrawUserIndexedPrimitives(PrimitiveType.TriangleList, vertices, 0, vertices.Length, indices, 0, indices.Length / 3);
		}

		public void Dispose()
		{
			effect.Dispose();
		}

		/// <summary>
		/// Four corners a face, wound clockwise as seen from outside (the front faces MonoGame keeps).
		/// </summary>
		private static VertexPositionNormalTexture[] BuildBox()
		{
			Vector3[] normals = { Vector3.Right, Vector3.Left, Vector3.Up, Vector3.Down, Vector3.Backward, Vector3.Forward };
			short[] corners = { 0, 2, 1, 1, 2, 3 };
			VertexPositionNormalTexture[] box = new VertexPositionNormalTexture[24];
			for (int f = 0; f < 6; f++)
			{
				Vector3 n = normals[f];
				Vector3 side1 = new Vector3(n.Y, n.Z, n.X);
				Vector3 side2 = Vector3.Cross(n, side1);
				for (int c = 0; c < 4; c++)
				{
					Vector3 corner = n + ((c & 1) == 0 ? -side1 : side1) + ((c & 2) == 0 ? -side2 : side2);
					box[4 * f + c] = new VertexPositionNormalTexture(corner * size / 2 + new Vector3(0, size.Y / 2, 0), n, Vector2.Zero);
				}
				for (int i = 0; i < 6; i++)
					indices[6 * f + i] = (short)(4 * f + corners[i]);
			}
			return box;
		}
	}

	/// <summary>
	/// A preset that only keeps time: its pose is the bind pose (identity bone transforms).
	/// </summary>
	public class AvatarAnimation
	{
		private static readonly Matrix[] pose = CreatePose();

		private readonly TimeSpan length;

		public AvatarAnimation(AvatarAnimationPreset preset)
		{
			// 2 to 4 seconds, depending on the preset.
			length = TimeSpan.FromSeconds(2 + (int)preset % 3);
		}

		public TimeSpan CurrentPosition { get; set; }
		public TimeSpan Length { get { return length; } }
		public IList<Matrix> BoneTransforms { get { return pose; } }
		public AvatarExpression Expression { get { return new AvatarExpression(); } }

		/// <summary>
		/// Advances CurrentPosition; a looping preset wraps at Length, another stops there.
		/// </summary>
		public void Update(TimeSpan elapsedAnimationTime, bool loop)
		{
			TimeSpan position = CurrentPosition + elapsedAnimationTime;
			if (loop)
				position = TimeSpan.FromTicks(position.Ticks % length.Ticks);
			else if (position > length)
				position = length;
			CurrentPosition = position;
		}

		private static Matrix[] CreatePose()
		{
			Matrix[] identity = new Matrix[AvatarRenderer.BoneCount];
			for (int i = 0; i < identity.Length; i++)
				identity[i] = Matrix.Identity;
			return identity;
		}
	}
}
