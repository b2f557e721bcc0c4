/*
 * Checks the physics transform's integration step and its composition operator against hand-worked
 * numbers.
 */
using JigLibX.Math;
using Microsoft.Xna.Framework;
using Xunit;

namespace AvatarStreetBasketball2.Tests
{
	public class TransformTests
	{
		[Fact]
		public void ApplyTransformRateMovesAndTurnsByTheRateOverTheStep()
		{
			Transform transform = new Transform(new Vector3(1, 0, 0), Matrix.Identity);
			TransformRate rate = new TransformRate { Velocity = new Vector3(0, 0, 4), AngularVelocity = new Vector3(0, 2, 0) };

			// Over 0.5 s the position moves by (0,0,4) * 0.5 to (1,0,2), and the orientation turns
			// by 2 * 0.5 = 1 radian about Y.
			transform.ApplyTransformRate(ref rate, 0.5f);

			Assert.Equal(new Vector3(1, 0, 2), transform.Position);
			AssertNear(Matrix.CreateRotationY(1), transform.Orientation);
		}

		[Fact]
		public void MultiplyAppliesRhsThenLhs()
		{
			Transform lhs = new Transform(new Vector3(1, 0, 0), Matrix.CreateRotationY(MathHelper.PiOver2));
			Transform rhs = new Transform(new Vector3(0, 0, 1), Matrix.CreateRotationX(MathHelper.PiOver2));

			Transform result = lhs * rhs;

			// Rhs position (0,0,1) turned a quarter turn about Y by lhs becomes (1,0,0); adding
			// lhs position (1,0,0) gives (2,0,0).
			Assert.True(Vector3.Distance(new Vector3(2, 0, 0), result.Position) < 1e-5f);
			AssertNear(rhs.Orientation * lhs.Orientation, result.Orientation);
		}

		/// <summary>
		/// Compares matrices only by where they send one point, which tolerates float error but
		/// does not check every element.
		/// </summary>
		private static void AssertNear(Matrix expected, Matrix actual)
		{
			Vector3 point = new Vector3(1, 2, 3);
			Assert.True(Vector3.Distance(Vector3.Transform(point, expected), Vector3.Transform(point, actual)) < 1e-5f);
		}
	}
}
