using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using JigLibX.Physics;
using JigLibX.Collision;

namespace JigLibX
{
	/// <summary>
	/// A game component that owns a physics body and its collision skin.
	/// </summary>
	public abstract class PhysicObject : DrawableGameComponent
	{
		protected Body body;
		protected CollisionSkin collision;
		protected Vector3 scale = Vector3.One;
		protected Vector3 color;

		public PhysicObject(Game game, Model model) : base(game)
		{
			throw new NotImplementedException();
		}

		public Body PhysicsBody
		{
			get { throw new NotImplementedException(); }
		}

		public CollisionSkin PhysicsSkin
		{
			get { throw new NotImplementedException(); }
		}

		protected Vector3 SetMass(float mass)
		{
			throw new NotImplementedException();
		}

		public abstract void ApplyEffects(BasicEffect effect);
	}
}
