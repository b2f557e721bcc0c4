// Stand-in for JigLibX (no registry serves it): the physics system and its bodies.
using System;
using Microsoft.Xna.Framework;
using JigLibX.Collision;

namespace JigLibX.Physics
{
	public class PhysicsSystem
	{
		public enum Solver
		{
			Normal
		}

		public PhysicsSystem()
		{
			throw new NotImplementedException();
		}

		public CollisionSystem CollisionSystem { get; set; }
		public bool EnableFreezing { get; set; }
		public Solver SolverType { get; set; }
		public Vector3 Gravity { get; set; }
		public int NumCollisionIterations { get; set; }
		public int NumContactIterations { get; set; }
		public int NumPenetrationRelaxtionTimesteps { get; set; }

		public void Integrate(float dt)
		{
			throw new NotImplementedException();
		}
	}

	public class Body
	{
		public Body()
		{
			throw new NotImplementedException();
		}

		public CollisionSkin CollisionSkin { get; set; }
		public bool Immovable { get; set; }
		public Vector3 Position { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public Matrix Orientation { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public Vector3 Velocity { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public Vector3 OldPosition { get { throw new NotImplementedException(); } }

		public void MoveTo(Vector3 position, Matrix orientation)
		{
			throw new NotImplementedException();
		}

		public void EnableBody()
		{
			throw new NotImplementedException();
		}

		public void SetActive()
		{
			throw new NotImplementedException();
		}

		public void SetInactive()
		{
			throw new NotImplementedException();
		}
	}

	public class ConstraintWorldPoint
	{
	}

	public class ConstraintVelocity
	{
	}
}
