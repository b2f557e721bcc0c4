// Stand-in for JigLibX (no registry serves it): the rate of change of a Transform.
using Microsoft.Xna.Framework;

namespace JigLibX.Math
{
	/// <summary>
	/// Linear velocity, and angular velocity as an axis scaled by radians per second.
	/// </summary>
	public struct TransformRate
	{
		public Vector3 Velocity;
		public Vector3 AngularVelocity;
	}
}

namespace JigLibX.Utils
{
}
