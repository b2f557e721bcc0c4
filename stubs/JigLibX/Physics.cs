// Stand-in for JigLibX (no registry serves it): the physics system and its bodies, a thin layer
// over Jitter2, which does the dynamics and the contacts.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Jitter2;
using Jitter2.Dynamics;
using Jitter2.LinearMath;
using JigLibX.Collision;

namespace JigLibX.Physics
{
	/// <summary>
	/// A Jitter2 World. Bodies join the system created last.
	/// </summary>
	public class PhysicsSystem
	{
		/// <summary>
		/// Jitter2 steps a call to Integrate is split into: at 1/60 s a step a ball would cross a
		/// floor at about 36 units/s, and Jitter2's continuous detection takes away the bounce.
		/// </summary>
		private const int StepsPerIntegrate = 4;

		public enum Solver
		{
			Normal
		}

		internal static PhysicsSystem Current;
		internal World World = new World();
		internal List<Body> Bodies = new List<Body>();

		public PhysicsSystem()
		{
			// Without Jitter2's edge filter a triangle collides on both faces, whatever the
			// winding of the model.
			World.NarrowPhaseFilter = null;
			Current = this;
		}

		public CollisionSystem CollisionSystem { get; set; }
		public Solver SolverType { get; set; }
		public int NumCollisionIterations { get; set; }
		public int NumPenetrationRelaxtionTimesteps { get; set; }

		/// <summary>
		/// Whether resting bodies go to sleep.
		/// </summary>
		public bool EnableFreezing
		{
			get { return World.AllowDeactivation; }
			set { World.AllowDeactivation = value; }
		}

		public Vector3 Gravity
		{
			get { return JitterConvert.ToXna(World.Gravity); }
			set { World.Gravity = JitterConvert.ToJitter(value); }
		}

		/// <summary>
		/// The solver's iterations a step.
		/// </summary>
		public int NumContactIterations
		{
			get { return World.SolverIterations.solver; }
			set { World.SolverIterations = (value, World.SolverIterations.relaxation); }
		}

		/// <summary>
		/// Advances the simulation by dt seconds.
		/// </summary>
		public void Integrate(float dt)
		{
			foreach (Body body in Bodies)
			{
				body.KeepOldPose();
			}
			for (int i = 0; i < StepsPerIntegrate; i++)
			{
				World.Step(dt / StepsPerIntegrate, false);
			}
		}
	}

	/// <summary>
	/// A Jitter2 RigidBody while the body is enabled and active; otherwise the body keeps its own
	/// pose and velocity, and hands them to the RigidBody it gets when it is made active again.
	/// </summary>
	public class Body
	{
		private PhysicsSystem system;
		private RigidBody rigidBody;
		private Vector3 position;
		private Matrix orientation = Matrix.Identity;
		private Vector3 velocity;

		public Body()
		{
			Mass = 1;
			OldOrientation = Matrix.Identity;
		}

		public CollisionSkin CollisionSkin { get; set; }

		/// <summary>
		/// An immovable body is a static Jitter2 body: it is moved only by setting its position.
		/// </summary>
		public bool Immovable { get; set; }
		public float Mass { get; set; }

		/// <summary>The position before the last Integrate.</summary>
		public Vector3 OldPosition { get; private set; }
		internal Matrix OldOrientation { get; private set; }

		public Vector3 Position
		{
			get { return rigidBody != null ? JitterConvert.ToXna(rigidBody.Position) : position; }
			set
			{
				position = value;
				if (rigidBody != null)
				{
					rigidBody.Position = JitterConvert.ToJitter(value);
				}
			}
		}

		/// <summary>The rotation of the body (a translation in the matrix is ignored).</summary>
		public Matrix Orientation
		{
			get { return rigidBody != null ? JitterConvert.ToXna(rigidBody.Orientation) : orientation; }
			set
			{
				orientation = value;
				if (rigidBody != null)
				{
					rigidBody.Orientation = JitterConvert.ToJitter(value);
				}
			}
		}

		public Vector3 Velocity
		{
			get { return rigidBody != null ? JitterConvert.ToXna(rigidBody.Velocity) : velocity; }
			set
			{
				velocity = value;
				if (rigidBody != null)
				{
					rigidBody.Velocity = JitterConvert.ToJitter(value);
				}
			}
		}

		/// <summary>
		/// Places the body, old pose included.
		/// </summary>
		public void MoveTo(Vector3 position, Matrix orientation)
		{
			Position = position;
			Orientation = orientation;
			KeepOldPose();
		}

		/// <summary>
		/// Adds the body, with its skin, mass and pose, to the physics system created last.
		/// </summary>
		public void EnableBody()
		{
			system = PhysicsSystem.Current;
			system.Bodies.Add(this);
			SetActive();
		}

		/// <summary>
		/// Puts the body back into the simulation, where it was left or last placed.
		/// </summary>
		public void SetActive()
		{
			if (rigidBody != null)
			{
				return;
			}
			rigidBody = system.World.CreateRigidBody();
			rigidBody.AddShapes(CollisionSkin.CreateShapes(), MassInertiaUpdateMode.Preserve);
			rigidBody.Restitution = CollisionSkin.Material.Elasticity;
			rigidBody.Friction = CollisionSkin.Material.DynamicRoughness;
			if (Immovable)
			{
				rigidBody.MotionType = MotionType.Static;
			}
			else
			{
				rigidBody.SetMassInertia(Mass);
				// No air drag: a throw flies as gravity alone makes it.
				rigidBody.Damping = (0, rigidBody.Damping.angular);
				rigidBody.Velocity = JitterConvert.ToJitter(velocity);
			}
			rigidBody.Position = JitterConvert.ToJitter(position);
			rigidBody.Orientation = JitterConvert.ToJitter(orientation);
		}

		/// <summary>
		/// Takes the body out of the simulation: nothing collides with it and it does not move.
		/// </summary>
		public void SetInactive()
		{
			if (rigidBody == null)
			{
				return;
			}
			position = Position;
			orientation = Orientation;
			velocity = Velocity;
			system.World.Remove(rigidBody);
			rigidBody = null;
		}

		internal void KeepOldPose()
		{
			OldPosition = Position;
			OldOrientation = Orientation;
		}
	}

	public class ConstraintWorldPoint
	{
	}

	public class ConstraintVelocity
	{
	}

	/// <summary>
	/// Conversions between XNA's and Jitter2's vectors and rotations.
	/// </summary>
	internal static class JitterConvert
	{
		public static JVector ToJitter(Vector3 v)
		{
			return new JVector(v.X, v.Y, v.Z);
		}

		public static Vector3 ToXna(JVector v)
		{
			return new Vector3(v.X, v.Y, v.Z);
		}

		public static JQuaternion ToJitter(Matrix rotation)
		{
			Quaternion q = Quaternion.CreateFromRotationMatrix(rotation);
			return new JQuaternion(q.X, q.Y, q.Z, q.W);
		}

		public static Matrix ToXna(JQuaternion q)
		{
			return Matrix.CreateFromQuaternion(new Quaternion(q.X, q.Y, q.Z, q.W));
		}

		public static JMatrix ToJitterMatrix(Matrix rotation)
		{
			return JMatrix.CreateFromQuaternion(ToJitter(rotation));
		}
	}
}
