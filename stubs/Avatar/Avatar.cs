// Stand-in for the console's avatar system (a renderer these machines lack).
using System;
using System.Collections.Generic;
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

	public class AvatarDescription
	{
		public bool IsValid { get { throw new NotImplementedException(); } }

		public static AvatarDescription CreateRandom()
		{
			throw new NotImplementedException();
		}

		public static IAsyncResult BeginGetFromGamer(Gamer gamer, AsyncCallback callback, object state)
		{
			throw new NotImplementedException();
		}

		public static AvatarDescription EndGetFromGamer(IAsyncResult result)
		{
			throw new NotImplementedException();
		}
	}

	public class AvatarRenderer : IDisposable
	{
		public const int BoneCount = 71;

		public AvatarRenderer(AvatarDescription description)
		{
			throw new NotImplementedException();
		}

		public AvatarRendererState State { get { throw new NotImplementedException(); } }
		public Matrix World { get; set; }
		public Matrix View { get; set; }
		public Matrix Projection { get; set; }
		public Vector3 AmbientLightColor { get; set; }
		public Vector3 LightColor { get; set; }
		public Vector3 LightDirection { get; set; }
		public IList<Matrix> BindPose { get { throw new NotImplementedException(); } }
		public IList<int> ParentBones { get { throw new NotImplementedException(); } }

		public void Draw(IList<Matrix> bones, AvatarExpression expression)
		{
			throw new NotImplementedException();
		}

		public void Dispose()
		{
			throw new NotImplementedException();
		}
	}

	public class AvatarAnimation
	{
		public AvatarAnimation(AvatarAnimationPreset preset)
		{
			throw new NotImplementedException();
		}

		public TimeSpan CurrentPosition { get; set; }
		public TimeSpan Length { get { throw new NotImplementedException(); } }
		public IList<Matrix> BoneTransforms { get { throw new NotImplementedException(); } }
		public AvatarExpression Expression { get { throw new NotImplementedException(); } }

		public void Update(TimeSpan elapsedAnimationTime, bool loop)
		{
			throw new NotImplementedException();
		}
	}
}

namespace Microsoft.Xna.Framework.Avatar
{
}
