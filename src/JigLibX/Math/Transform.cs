using System;

using Microsoft.Xna.Framework;


namespace JigLibX.Math
{
   /// <summary>
   /// The transform structure
   /// </summary>
   public struct Transform
   {
      #region Public Properties

      /// <summary>
      /// Identity
      /// </summary>
      public static Transform Identity { get { return new Transform(Vector3.Zero, Matrix.Identity); } }

      #endregion

      #region Public Methods

      /// <summary>
      /// Apply a transfom rate to change the position and orientation
      /// </summary>
      /// <param name="rate">Transform rate</param>
      /// <param name="dt">The time applied</param>
      public void ApplyTransformRate(ref TransformRate rate, float dt)
      {
         // Mutates this struct, so calling it on a copy, such as a value returned by a property,
         // changes only the copy.
         Vector3 v;
         Vector3.Multiply(ref rate.Velocity, dt, out v);
         Vector3.Add(ref Position, ref v, out Position);
         Vector3 axis = rate.AngularVelocity;
         // Angular velocity is an axis scaled by its speed in radians per second. (0, 2, 0) with
         // dt 0.5 turns 1 radian about Y.
         float angle = axis.Length();
         // A zero angular velocity skips the rotation, which also avoids dividing by zero length.
         if (angle > 0)
         {
            Vector3.Divide(ref axis, angle, out axis);
            angle *= dt;
            Matrix rot;
            Matrix.CreateFromAxisAngle(ref axis, angle, out rot);
            Matrix.Multiply(ref Orientation, ref rot, out Orientation);
         }
      }

      /// <summary>
      /// Apply a transfom rate to change the position and orientation
      /// </summary>
      /// <param name="rate">Transform rate</param>
      /// <param name="dt">The time applied</param>
      public void ApplyTransformRate(TransformRate rate, float dt)
      {
         // Same steps as the ref overload, but rate is copied in.
         Vector3 v;
         Vector3.Multiply(ref rate.Velocity, dt, out v);
         Vector3.Add(ref Position, ref v, out Position);
         Vector3 axis = rate.AngularVelocity;
         float angle = axis.Length();
         if (angle > 0)
         {
            Vector3.Divide(ref axis, angle, out axis);
            angle *= dt;
            Matrix rot;
            Matrix.CreateFromAxisAngle(ref axis, angle, out rot);
            Matrix.Multiply(ref Orientation, ref rot, out Orientation);
         }
      }

      /// <summary>
      /// Multiplies to transfroms together
      /// </summary>
      /// <param name="lhs">The first transform</param>
      /// <param name="rhs">The second transform</param>
      /// <returns>The result</returns>
      public static Transform operator *(Transform lhs, Transform rhs)
      {
         Transform ret;
         Multiply(ref lhs, ref rhs, out ret);
         return ret;
      }

      /// <summary>
      /// Multiplies to transfroms together
      /// </summary>
      /// <param name="lhs">The first transform</param>
      /// <param name="rhs">The second transform</param>
      /// <returns>The result</returns>
      public static Transform Multiply(Transform lhs, Transform rhs)
      {
         // Applies rhs first and then lhs. Lhs at (1, 0, 0) turned 90 degrees about Y, with rhs at
         // (0, 0, 1), gives position (2, 0, 0).
         Transform ret = new Transform();
         Matrix.Multiply(ref rhs.Orientation, ref lhs.Orientation, out ret.Orientation);
         // TransformNormal ignores any translation held in lhs.Orientation, so only its rotation
         // moves rhs.Position.
         Vector3.TransformNormal(ref rhs.Position, ref lhs.Orientation, out ret.Position);
         Vector3.Add(ref lhs.Position, ref ret.Position, out ret.Position);
         return ret;
      }

      /// <summary>
      /// Multiplies to transfroms together
      /// </summary>
      /// <param name="lhs">The first transform</param>
      /// <param name="rhs">The second transform</param>
      /// <param name="result">The result parameter</param>
      public static void Multiply(ref Transform lhs, ref Transform rhs, out Transform result)
      {
         // Same result as the by-value Multiply without copying the structs. The out parameter
         // must be assigned before its fields are used.
         result = new Transform();
         Matrix.Multiply(ref rhs.Orientation, ref lhs.Orientation, out result.Orientation);
         Vector3.TransformNormal(ref rhs.Position, ref lhs.Orientation, out result.Position);
         Vector3.Add(ref lhs.Position, ref result.Position, out result.Position);
      }
      #endregion

      #region Fields

      /// <summary>
      /// The position
      /// </summary>
      public Vector3 Position;

      /// <summary>
      /// The orientation
      /// </summary>
      public Matrix Orientation;

      #endregion

      #region Constructor

      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="position">The position</param>
      /// <param name="orientation">The orientation</param>
      public Transform(Vector3 position, Matrix orientation)
      {
         Position = position;
         Orientation = orientation;
      }
      #endregion
   }
}
