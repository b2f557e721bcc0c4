/*
 * Exercises the JigLibX collision and physics the game relies on, away from any game state. The
 * sphere–capsule detector is called directly with a functor that records what it reports. A
 * PhysicsSystem is also run for a ball over a triangle-mesh floor built in code, and stepped at
 * 1/60 s with gravity of 60 downwards. The mesh tests need a Game whose graphics device is made by
 * hand, because the floor is a MonoGame Model with real vertex and index buffers, and SphereObject
 * and TriangleMeshObject take that game.
 */
using System.Collections.Generic;
using JigLibX;
using JigLibX.Collision;
using JigLibX.Geometry;
using JigLibX.Physics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace AvatarStreetBasketball2.Tests
{
	public class PhysicsTests
	{
		/// <summary>
		/// Collects every point reported across calls, and keeps the normal and first skin of the
		/// last report; the test clears Points between calls itself.
		/// </summary>
		private class Contacts : CollisionFunctor
		{
			public List<SmallCollPointInfo> Points = new List<SmallCollPointInfo>();
			public Vector3 Normal;
			public CollisionSkin Skin0;

			/// <summary>
			/// Copies each of the numCollPts entries out of the pointer into the managed list.
			/// </summary>
			public override unsafe void CollisionNotify(ref CollDetectInfo collDetectInfo, ref Vector3 dirToBody0, SmallCollPointInfo* pointInfos, int numCollPts)
			{
				for (int i = 0; i < numCollPts; i++)
				{
					Points.Add(pointInfos[i]);
				}
				Normal = dirToBody0;
				Skin0 = collDetectInfo.Skin0;
			}
		}

		[Fact]
		public void SphereCapsuleReportsOneContactWhenOverlappingAndNoneWhenApart()
		{
			// The capsule's body is turned so that its axis runs from (1,0,0) to (3,0,0).
			Body capsuleBody = new Body();
			CollisionSkin capsuleSkin = new CollisionSkin(capsuleBody);
			capsuleSkin.AddPrimitive(new Capsule { Length = 2, Radius = 0.5f }, new MaterialProperties(0.5f, 0.5f, 0.5f));
			capsuleBody.MoveTo(new Vector3(1, 0, 0), Matrix.CreateRotationY(MathHelper.PiOver2));
			Body sphereBody = new Body();
			CollisionSkin sphereSkin = new CollisionSkin(sphereBody);
			sphereSkin.AddPrimitive(new Sphere(Vector3.Zero, 0.5f), new MaterialProperties(0.5f, 0.5f, 0.5f));
			// The sphere's centre is 0.9 above the capsule's axis and the radii add up to 1, so
			// the overlap is 0.1.
			sphereBody.MoveTo(new Vector3(2, 0.9f, 0), Matrix.Identity);
			CollDetectInfo info = new CollDetectInfo { Skin0 = capsuleSkin, Skin1 = sphereSkin };
			Contacts contacts = new Contacts();

			new CollDetectSphereCapsule().CollDetect(info, 0.05f, contacts);

			SmallCollPointInfo point = Assert.Single(contacts.Points);
			// The detector reports with the sphere as Skin0, even though the info listed the
			// capsule first, so the normal points up towards the sphere and R0 runs from the
			// sphere's centre to the contact: 0.5 radius less half the 0.1 overlap gives -0.45.
			Assert.Same(sphereSkin, contacts.Skin0);
			Assert.Equal(0.1f, point.InitialPenetration, 4);
			Assert.True(Vector3.Distance(Vector3.Up, contacts.Normal) < 1e-4f);
			Assert.True(Vector3.Distance(new Vector3(0, -0.45f, 0), point.R0) < 1e-4f);

			// At 1.2 the gap is 0.2, wider than the 0.05 tolerance passed in, so nothing is
			// reported.
			sphereBody.MoveTo(new Vector3(2, 1.2f, 0), Matrix.Identity);
			contacts.Points.Clear();
			new CollDetectSphereCapsule().CollDetect(info, 0.05f, contacts);
			Assert.Empty(contacts.Points);

			// A capsule that came up to the sphere in the last step touches it where it is now.
			capsuleBody.MoveTo(new Vector3(1, -5, 0), Matrix.CreateRotationY(MathHelper.PiOver2));
			// Position is set after MoveTo, so only the current position comes up to y 0.3; the
			// sphere is still at 1.2, 0.9 above the axis, so the overlap is 0.1 again.
			capsuleBody.Position = new Vector3(1, 0.3f, 0);
			new CollDetectSphereCapsule().CollDetect(info, 0.05f, contacts);
			Assert.Single(contacts.Points);
		}

		[Fact]
		public void BallBouncesOnAMeshFloorRestsThereAndStaysOnItWhenThrownDownFast()
		{
			using (Game game = CreateGame())
			{
				PhysicsSystem physics = new PhysicsSystem { Gravity = -60 * Vector3.Up };
				new TriangleMeshObject(game, Floor(game.GraphicsDevice), Matrix.Identity, Vector3.Zero);
				// A ball of radius 0.6 dropped from height 10 over the middle of the 40 by 40
				// floor.
				Body ball = new SphereObject(game, null, 0.6f, Matrix.Identity, new Vector3(3, 10, 2)).PhysicsBody;

				float highestAfterBounce = float.MinValue;
				for (int i = 0; i < 900; i++)
				{
					physics.Integrate(1 / 60f);
					// Heights are tracked only from the first upward movement on, that is after
					// the first bounce, and 900 steps give the ball 15 s to settle.
					if (ball.Velocity.Y > 0 || highestAfterBounce > float.MinValue)
					{
						highestAfterBounce = MathHelper.Max(highestAfterBounce, ball.Position.Y);
					}
				}
				// The floor's top is at -1 (its bone), so the ball's centre rests at -0.4.
				Assert.True(highestAfterBounce > 5, "rebound " + highestAfterBounce);
				Assert.Equal(-0.4f, ball.Position.Y, 1);
				Assert.True(System.Math.Abs(ball.Velocity.Y) < 0.5f);

				ball.Position = new Vector3(3, 3, 2);
				// At 60 a second each step moves the ball 1 unit, more than its 0.6 radius, yet
				// its centre must never go below the floor's top at -1.
				ball.Velocity = new Vector3(5, -60, 0);
				float lowest = float.MaxValue;
				for (int i = 0; i < 120; i++)
				{
					physics.Integrate(1 / 60f);
					lowest = MathHelper.Min(lowest, ball.Position.Y);
				}
				Assert.True(lowest > -1, "lowest " + lowest);
			}
		}

		[Fact]
		public void InactiveFloorLetsTheBallThroughAndCatchesItWhereMovedOnceActive()
		{
			using (Game game = CreateGame())
			{
				PhysicsSystem physics = new PhysicsSystem { Gravity = -60 * Vector3.Up };
				TriangleMeshObject floor = new TriangleMeshObject(game, Floor(game.GraphicsDevice), Matrix.Identity, Vector3.Zero);
				Body ball = new SphereObject(game, null, 0.6f, Matrix.Identity, new Vector3(3, 5, 2)).PhysicsBody;

				// While the floor is inactive the ball falls straight through it, from 5 to below
				// -5 within a second.
				floor.PhysicsBody.SetInactive();
				for (int i = 0; i < 60; i++)
				{
					physics.Integrate(1 / 60f);
				}
				Assert.True(ball.Position.Y < -5);

				// Moved down 50, the floor's top is at -51, so a resting centre would sit at
				// -50.4; the range allows for the dips of its landing.
				floor.NewPosition(new Vector3(0, -50, 0));
				floor.PhysicsBody.SetActive();
				float lowest = float.MaxValue;
				for (int i = 0; i < 180; i++)
				{
					physics.Integrate(1 / 60f);
					lowest = MathHelper.Min(lowest, ball.Position.Y);
				}
				Assert.InRange(lowest, -50.8f, -50.2f);
			}
		}

		private static Game CreateGame()
		{
			Game game = new Game();
			IGraphicsDeviceManager graphics = new GraphicsDeviceManager(game);
			// The device is made by hand, because this game is never run.
			graphics.CreateDevice();
			return game;
		}

		/// <summary>
		/// A 40 by 40 square at y 0, whose bone lowers it by 1. Each vertex holds a colour before
		/// its position, so positions start 4 bytes into a 16-byte vertex.
		/// </summary>
		private static Model Floor(GraphicsDevice device)
		{
			// Colour takes 4 bytes and Vector3 12, so each vertex is 16 bytes.
			VertexDeclaration declaration = new VertexDeclaration(
				new VertexElement(0, VertexElementFormat.Color, VertexElementUsage.Color, 0),
				new VertexElement(4, VertexElementFormat.Vector3, VertexElementUsage.Position, 0));
			VertexBuffer vertices = new VertexBuffer(device, declaration, 4, BufferUsage.None);
			// Written as 4 floats a vertex, the first filling the colour bytes with zero: the
			// corners are (-20, 0, -20), (-20, 0, 20), (20, 0, 20) and (20, 0, -20).
			vertices.SetData(new float[] { 0, -20, 0, -20, 0, 20, 0, -20, 0, 20, 0, 20, 0, -20, 0, 20 });
			IndexBuffer indices = new IndexBuffer(device, IndexElementSize.SixteenBits, 6, BufferUsage.None);
			// Two triangles, 0-1-2 and 0-2-3, cover the square.
			indices.SetData(new ushort[] { 0, 1, 2, 0, 2, 3 });
			ModelBone bone = new ModelBone { Index = 0, Transform = Matrix.CreateTranslation(0, -1, 0) };
#pragma warning disable CS0618 // MonoGame 3.8.1 has no other way to build a mesh part.
			ModelMeshPart part = new ModelMeshPart { VertexBuffer = vertices, IndexBuffer = indices, NumVertices = 4, PrimitiveCount = 2 };
#pragma warning restore CS0618
			ModelMesh mesh = new ModelMesh(device, new List<ModelMeshPart> { part }) { ParentBone = bone };
			return new Model(device, new List<ModelBone> { bone }, new List<ModelMesh> { mesh });
		}
	}
}
