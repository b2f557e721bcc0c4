// Stand-in for JigLibX (no registry serves it): collision skins, materials and detection.
// The contacts of the simulation are Jitter2's; the detect functors serve the game's own detection code.
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Jitter2.Collision.Shapes;
using Jitter2.LinearMath;
using JigLibX.Geometry;
using JigLibX.Physics;

namespace JigLibX.Collision
{
	/// <summary>
	/// The settings of the collision detection; Jitter2 does the detection.
	/// </summary>
	public abstract class CollisionSystem
	{
		public bool UseSweepTests { get; set; }
	}

	public class CollisionSystemSAP : CollisionSystem
	{
	}

	/// <summary>
	/// Elasticity becomes the body's Jitter2 restitution and dynamic roughness its friction.
	/// Jitter2 takes the larger value of the two bodies in a contact.
	/// </summary>
	public struct MaterialProperties
	{
		public float Elasticity;
		public float StaticRoughness;
		public float DynamicRoughness;

		public MaterialProperties(float elasticity, float staticRoughness, float dynamicRoughness)
		{
			Elasticity = elasticity;
			StaticRoughness = staticRoughness;
			DynamicRoughness = dynamicRoughness;
		}
	}

	/// <summary>
	/// The primitives of a body, in the body's frame.
	/// </summary>
	public class CollisionSkin
	{
		private List<Primitive> primitives = new List<Primitive>();
		private List<MaterialProperties> materials = new List<MaterialProperties>();

		public CollisionSkin(Body owner)
		{
			Owner = owner;
		}

		public string Name { get; set; }
		public Body Owner { get; private set; }

		public void AddPrimitive(Primitive primitive, MaterialProperties material)
		{
			primitives.Add(primitive);
			materials.Add(material);
		}

		/// <summary>
		/// The primitive in world space at its owner's pose before the last step.
		/// </summary>
		public Primitive GetPrimitiveOldWorld(int index)
		{
			return primitives[index].Transformed(Owner == null ? Matrix.Identity : Owner.OldOrientation * Matrix.CreateTranslation(Owner.OldPosition));
		}

		/// <summary>
		/// The primitive in world space at its owner's current pose.
		/// </summary>
		public Primitive GetPrimitiveNewWorld(int index)
		{
			return primitives[index].Transformed(Owner == null ? Matrix.Identity : Owner.Orientation * Matrix.CreateTranslation(Owner.Position));
		}

		/// <summary>
		/// The material of the first primitive: Jitter2 has one material a body.
		/// </summary>
		internal MaterialProperties Material
		{
			get { return materials[0]; }
		}

		internal IEnumerable<RigidBodyShape> CreateShapes()
		{
			return primitives.SelectMany(p => p.CreateShapes()).ToList();
		}

		/// <summary>
		/// Moves the primitives so that the centre of mass (uniform density) is the body's
		/// origin, and returns where that centre was.
		/// </summary>
		internal Vector3 MoveOriginToCentreOfMass()
		{
			Vector3 sum = Vector3.Zero;
			float total = 0;
			foreach (RigidBodyShape shape in CreateShapes())
			{
				shape.CalculateMassInertia(out JSymmetricMatrix inertia, out JVector centre, out float mass);
				sum += mass * JitterConvert.ToXna(centre);
				total += mass;
			}
			Vector3 centreOfMass = sum / total;
			Matrix shift = Matrix.CreateTranslation(-centreOfMass);
			primitives = primitives.Select(p => p.Transformed(shift)).ToList();
			return centreOfMass;
		}
	}

	public struct CollDetectInfo
	{
		public CollisionSkin Skin0;
		public CollisionSkin Skin1;
		public int IndexPrim0;
		public int IndexPrim1;
	}

	/// <summary>
	/// A contact point: its offsets from the two bodies' old positions and its depth.
	/// </summary>
	public struct SmallCollPointInfo
	{
		public Vector3 R0;
		public Vector3 R1;
		public float InitialPenetration;

		public SmallCollPointInfo(Vector3 r0, Vector3 r1, float initialPenetration)
		{
			R0 = r0;
			R1 = r1;
			InitialPenetration = initialPenetration;
		}
	}

	/// <summary>
	/// Receives the contacts that a detect functor finds.
	/// </summary>
	public abstract class CollisionFunctor
	{
		public abstract unsafe void CollisionNotify(ref CollDetectInfo collDetectInfo, ref Vector3 dirToBody0, SmallCollPointInfo* pointInfos, int numCollPts);
	}

	/// <summary>
	/// Detects the contacts between two primitive types.
	/// </summary>
	public abstract class DetectFunctor
	{
		public DetectFunctor(string name, int type0, int type1)
		{
			Type0 = type0;
			Type1 = type1;
		}

		public int Type0 { get; private set; }
		public int Type1 { get; private set; }

		public abstract void CollDetect(CollDetectInfo info, float collTolerance, CollisionFunctor collisionFunctor);
	}
}
