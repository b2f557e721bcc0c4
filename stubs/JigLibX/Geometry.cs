// Stand-in for JigLibX (no registry serves it): the primitives and the distance queries.
using System;
using Microsoft.Xna.Framework;

namespace JigLibX.Geometry
{
	public enum PrimitiveType
	{
		Sphere,
		Box,
		Capsule,
		TriangleMesh
	}

	public abstract class Primitive
	{
		public int Type { get { throw new NotImplementedException(); } }
	}

	public class Sphere : Primitive
	{
		public Sphere(Vector3 position, float radius)
		{
			throw new NotImplementedException();
		}

		public Vector3 Position { get; set; }
		public float Radius { get; set; }
	}

	public class Box : Primitive
	{
		public Box(Vector3 position, Matrix orientation, Vector3 sideLengths)
		{
			throw new NotImplementedException();
		}
	}

	public class Capsule : Primitive
	{
		public Vector3 Position { get; set; }
		public Matrix Orientation { get; set; }
		public float Length { get; set; }
		public float Radius { get; set; }
	}

	public struct Segment
	{
		public Segment(Vector3 origin, Vector3 delta)
		{
			throw new NotImplementedException();
		}

		public Vector3 GetPoint(float t)
		{
			throw new NotImplementedException();
		}
	}

	public static class Distance
	{
		public static float PointSegmentDistanceSq(out float t, Vector3 point, Segment segment)
		{
			throw new NotImplementedException();
		}
	}
}
