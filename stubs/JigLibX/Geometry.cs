// Stand-in for JigLibX (no registry serves it): the primitives and the distance queries.
// Each primitive hands its shapes to Jitter2, which does the contacts.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using JigLibX.Physics;
using Jitter2.Collision.Shapes;
using JitterMesh = Jitter2.Collision.Shapes.TriangleMesh;

namespace JigLibX.Geometry
{
	public enum PrimitiveType
	{
		Sphere,
		Box,
		Capsule,
		TriangleMesh
	}

	/// <summary>
	/// A shape of a collision skin, placed in its body's frame.
	/// </summary>
	public abstract class Primitive
	{
		protected Primitive(PrimitiveType type)
		{
			Type = (int)type;
		}

		/// <summary>The PrimitiveType, as an int.</summary>
		public int Type { get; private set; }

		/// <summary>
		/// This primitive moved by a pose (a rotation and then a translation).
		/// </summary>
		internal abstract Primitive Transformed(Matrix pose);

		/// <summary>
		/// The Jitter2 shapes of this primitive, in its body's frame.
		/// </summary>
		internal abstract IEnumerable<RigidBodyShape> CreateShapes();

		/// <summary>
		/// The rotation of orientation followed by the one of pose, without translation.
		/// </summary>
		protected static Matrix Rotate(Matrix orientation, Matrix pose)
		{
			Matrix rotation = orientation * pose;
			rotation.Translation = Vector3.Zero;
			return rotation;
		}
	}

	public class Sphere : Primitive
	{
		public Sphere(Vector3 position, float radius)
			: base(PrimitiveType.Sphere)
		{
			Position = position;
			Radius = radius;
		}

		public Vector3 Position { get; set; }
		public float Radius { get; set; }

		internal override Primitive Transformed(Matrix pose)
		{
			return new Sphere(Vector3.Transform(Position, pose), Radius);
		}

		internal override IEnumerable<RigidBodyShape> CreateShapes()
		{
			yield return new TransformedShape(new SphereShape(Radius), JitterConvert.ToJitter(Position));
		}
	}

	/// <summary>
	/// A box given by a corner, the orientation of its sides and their lengths.
	/// </summary>
	public class Box : Primitive
	{
		private Vector3 position;
		private Matrix orientation;
		private Vector3 sideLengths;

		public Box(Vector3 position, Matrix orientation, Vector3 sideLengths)
			: base(PrimitiveType.Box)
		{
			this.position = position;
			this.orientation = orientation;
			this.sideLengths = sideLengths;
		}

		internal override Primitive Transformed(Matrix pose)
		{
			return new Box(Vector3.Transform(position, pose), Rotate(orientation, pose), sideLengths);
		}

		internal override IEnumerable<RigidBodyShape> CreateShapes()
		{
			Vector3 centre = position + Vector3.TransformNormal(sideLengths / 2, orientation);
			yield return new TransformedShape(new BoxShape(JitterConvert.ToJitter(sideLengths)),
				JitterConvert.ToJitter(centre), JitterConvert.ToJitterMatrix(orientation));
		}
	}

	/// <summary>
	/// A capsule whose axis starts at Position and runs Length along Orientation.Backward.
	/// Only CollDetectSphereCapsule uses it: bodies are not given capsules.
	/// </summary>
	public class Capsule : Primitive
	{
		public Capsule()
			: base(PrimitiveType.Capsule)
		{
			Orientation = Matrix.Identity;
		}

		public Vector3 Position { get; set; }
		public Matrix Orientation { get; set; }
		public float Length { get; set; }
		public float Radius { get; set; }

		internal override Primitive Transformed(Matrix pose)
		{
			return new Capsule
			{
				Position = Vector3.Transform(Position, pose),
				Orientation = Rotate(Orientation, pose),
				Length = Length,
				Radius = Radius
			};
		}

		internal override IEnumerable<RigidBodyShape> CreateShapes()
		{
			throw new NotSupportedException("Bodies are not given capsules.");
		}
	}

	/// <summary>
	/// Triangles given by vertices and three indices a triangle. Its contacts are two-sided.
	/// </summary>
	public class TriangleMesh : Primitive
	{
		private Vector3[] vertices;
		private int[] indices;

		public TriangleMesh(Vector3[] vertices, int[] indices)
			: base(PrimitiveType.TriangleMesh)
		{
			this.vertices = vertices;
			this.indices = indices;
		}

		internal override Primitive Transformed(Matrix pose)
		{
			return new TriangleMesh(vertices.Select(v => Vector3.Transform(v, pose)).ToArray(), indices);
		}

		internal override IEnumerable<RigidBodyShape> CreateShapes()
		{
			// Degenerate triangles are skipped.
			JitterMesh mesh = new JitterMesh(vertices.Select(JitterConvert.ToJitter).ToArray(), indices, true);
			return TriangleShape.CreateAllShapes(mesh);
		}
	}

	/// <summary>
	/// The segment from Origin to Origin + Delta.
	/// </summary>
	public struct Segment
	{
		public Vector3 Origin;
		public Vector3 Delta;

		public Segment(Vector3 origin, Vector3 delta)
		{
			Origin = origin;
			Delta = delta;
		}

		/// <summary>
		/// The point a fraction t of the way along the segment.
		/// </summary>
		public Vector3 GetPoint(float t)
		{
			return Origin + t * Delta;
		}
	}

	public static class Distance
	{
		/// <summary>
		/// The squared distance from a point to a segment; t is the fraction along the segment
		/// (0 to 1) of the segment's closest point.
		/// </summary>
		public static float PointSegmentDistanceSq(out float t, Vector3 point, Segment segment)
		{
			float lengthSq = segment.Delta.LengthSquared();
			t = lengthSq > 0 ? MathHelper.Clamp(Vector3.Dot(point - segment.Origin, segment.Delta) / lengthSq, 0, 1) : 0;
			return Vector3.DistanceSquared(point, segment.GetPoint(t));
		}
	}
}
