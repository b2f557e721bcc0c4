// Stand-in for JigLibX (no registry serves it): collision skins, materials and detection.
using System;
using Microsoft.Xna.Framework;
using JigLibX.Geometry;
using JigLibX.Physics;

namespace JigLibX.Collision
{
	public abstract class CollisionSystem
	{
		public bool UseSweepTests { get; set; }
	}

	public class CollisionSystemSAP : CollisionSystem
	{
	}

	public struct MaterialProperties
	{
		public MaterialProperties(float elasticity, float staticRoughness, float dynamicRoughness)
		{
			throw new NotImplementedException();
		}
	}

	public class CollisionSkin
	{
		public CollisionSkin(Body owner)
		{
			throw new NotImplementedException();
		}

		public string Name { get; set; }
		public Body Owner { get { throw new NotImplementedException(); } }

		public void AddPrimitive(Primitive primitive, MaterialProperties material)
		{
			throw new NotImplementedException();
		}

		public Primitive GetPrimitiveOldWorld(int index)
		{
			throw new NotImplementedException();
		}

		public Primitive GetPrimitiveNewWorld(int index)
		{
			throw new NotImplementedException();
		}
	}

	public struct CollDetectInfo
	{
		public CollisionSkin Skin0;
		public CollisionSkin Skin1;
		public int IndexPrim0;
		public int IndexPrim1;
	}

	public struct SmallCollPointInfo
	{
		public SmallCollPointInfo(Vector3 r0, Vector3 r1, float initialPenetration)
		{
			throw new NotImplementedException();
		}
	}

	public abstract class CollisionFunctor
	{
		public abstract unsafe void CollisionNotify(ref CollDetectInfo collDetectInfo, ref Vector3 dirToBody0, SmallCollPointInfo* pointInfos, int numCollPts);
	}

	public abstract class DetectFunctor
	{
		public DetectFunctor(string name, int type0, int type1)
		{
			throw new NotImplementedException();
		}

		public int Type0 { get { throw new NotImplementedException(); } }
		public int Type1 { get { throw new NotImplementedException(); } }

		public abstract void CollDetect(CollDetectInfo info, float collTolerance, CollisionFunctor collisionFunctor);
	}
}
