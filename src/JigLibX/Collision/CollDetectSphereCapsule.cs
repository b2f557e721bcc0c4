using System;
using JigLibX.Geometry;
using Microsoft.Xna.Framework;

namespace JigLibX.Collision
{
    /// <summary>
    /// A-B detect functor.
    /// </summary>
    public class CollDetectSphereCapsule : DetectFunctor
    {
        private Random random = new Random();
        private SmallCollPointInfo[] collInfo = new SmallCollPointInfo[1];

        /// <summary>
        /// Constructs the detect functor.
        /// </summary>
        public CollDetectSphereCapsule()
            : base("SphereCapsule", (int)PrimitiveType.Sphere, (int)PrimitiveType.Capsule)
        {
        }

        /// <summary>
        /// Do collision detection.
        /// </summary>
        /// <param name="infoOrig">Information on collision check to be performed.</param>
        /// <param name="collTolerance">Outward additional collision envelope.</param>
        /// <param name="collisionFunctor">Functor to receive collision callbacks.</param>
        public override unsafe void CollDetect(CollDetectInfo infoOrig, float collTolerance, CollisionFunctor collisionFunctor)
        {
            // The swap below reorders this local copy so that Skin0 always holds the sphere and
            // Skin1 the capsule. The casts and contact offsets that follow rely on that order.
            CollDetectInfo info = infoOrig;
            // ensure the first object in the collision is primType0 
            if (info.Skin0.GetPrimitiveOldWorld(info.IndexPrim0).Type == Type1)
            {
                // swap..
                CollisionSkin tmp = info.Skin0;
                info.Skin0 = info.Skin1;
                info.Skin1 = tmp;
                int ti = info.IndexPrim0;
                info.IndexPrim0 = info.IndexPrim1;
                info.IndexPrim1 = ti;
            }

            // Contact offsets are taken from each owner's old position. A skin with no owner uses
            // the world origin, so its offset is the absolute contact point.
            Vector3 pos0Temp = (info.Skin0.Owner != null ? info.Skin0.Owner.OldPosition : Vector3.Zero);
            Vector3 pos1Temp = (info.Skin1.Owner != null ? info.Skin1.Owner.OldPosition : Vector3.Zero);

            Sphere sphere0Old = info.Skin0.GetPrimitiveOldWorld(info.IndexPrim0) as Sphere;
            Sphere sphere0New = info.Skin0.GetPrimitiveNewWorld(info.IndexPrim0) as Sphere;
            Capsule capsule1Old = info.Skin1.GetPrimitiveOldWorld(info.IndexPrim1) as Capsule;
            Capsule capsule1New = info.Skin1.GetPrimitiveNewWorld(info.IndexPrim1) as Capsule;

            // The capsule axis starts at Position and runs Length along Orientation.Backward. For
            // example, length 2 with an identity orientation ends at Position + (0,0,2).
            Segment capsuleSegmentOld = new Segment(capsule1Old.Position,
                capsule1Old.Length * capsule1Old.Orientation.Backward);
            Segment capsuleSegmentNew = new Segment(capsule1New.Position,
                capsule1New.Length * capsule1New.Orientation.Backward);

            float radiusSum = capsule1New.Radius + sphere0New.Radius;

            float pointOnCapsuleFractionOld;
            float pointOnCapsuleFractionNew;

            // calculate distance between object one and the segment (the single primitive
            // of capsule one).
            float distSqOld = Distance.PointSegmentDistanceSq(out pointOnCapsuleFractionOld,
                sphere0Old.Position, capsuleSegmentOld);

            // calculate distance between object one and the segment (the single primitive
            // of capsule one).
            float distSqNew = Distance.PointSegmentDistanceSq(out pointOnCapsuleFractionNew,
                sphere0New.Position, capsuleSegmentNew);

            // A contact is reported if either the old or the new pose is close enough. Squared
            // distances avoid a square root: radii 0.5 and 0.3 with tolerance 0.05 give a
            // threshold of 0.85² = 0.7225.
            if (MathHelper.Min(distSqOld, distSqNew) < (radiusSum + collTolerance) * (radiusSum + collTolerance))
            {
                Vector3 pointOnCapsuleOld = capsuleSegmentOld.GetPoint(pointOnCapsuleFractionOld);
                Vector3 posDiff = sphere0Old.Position - pointOnCapsuleOld;

                float dist = (float)System.Math.Sqrt(distSqOld);
                // From the old pose, depth is positive when the shapes overlap and negative when
                // the gap lies inside the tolerance envelope.
                float depth = radiusSum - dist;

                // calculate collision normal.
                if (dist > 1E-6f)
                {
                    // This is the unit normal, pointing from the capsule axis toward the sphere
                    // centre.
                    posDiff /= dist;
                }
                else
                {
                    // primitives exactly on top of each other: guess!
                    // c.f. RigidBody.findSatisfyingConstraints()
                    posDiff = Vector3.TransformNormal(Vector3.Backward, Matrix.CreateFromAxisAngle(Vector3.Up,
                        MathHelper.ToRadians((float)random.Next(360))));
                }

                // calculate collision position
                Vector3 collPos = pointOnCapsuleOld + (capsule1Old.Radius
                    - 0.5f * depth) * posDiff;

                // collPos sits half the depth inside the capsule surface: radius 0.3 and depth 0.1
                // give 0.25 from the axis. It is passed as offsets from each body's old position.
                SmallCollPointInfo collInfo = new SmallCollPointInfo(
                    collPos - pos0Temp,
                    collPos - pos1Temp,
                    depth);

                // This reports exactly one point per sphere-capsule pair. Taking the address of a
                // local struct is why the method is unsafe.
                collisionFunctor.CollisionNotify(ref info, ref posDiff, &collInfo, 1);

            }
        }
    }
}
