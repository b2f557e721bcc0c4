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

		/// <summary>
		/// The model is the one a subclass reads its shape from; nothing draws it.
		/// </summary>
		public PhysicObject(Game game, Model model) : base(game)
		{
		}

		public Body PhysicsBody
		{
			get { return body; }
		}

		public CollisionSkin PhysicsSkin
		{
			get { return collision; }
		}

		/// <summary>
		/// Gives the body the mass and puts its origin at the skin's centre of mass, which it
		/// returns (in the skin's frame before the move).
		/// </summary>
		protected Vector3 SetMass(float mass)
		{
			body.Mass = mass;
			return collision.MoveOriginToCentreOfMass();
		}

		public abstract void ApplyEffects(BasicEffect effect);
	}
}
