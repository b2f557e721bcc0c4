using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace JigLibX
{
	/// <summary>
	/// An immovable body whose skin is the triangle mesh of a model.
	/// </summary>
	public class TriangleMeshObject : PhysicObject
	{
		public TriangleMeshObject(Game game, Model model, Matrix orientation, Vector3 position)
			: base(game, model)
		{
			throw new NotImplementedException();
		}

		public void NewPosition(Vector3 position)
		{
			throw new NotImplementedException();
		}

		public override void ApplyEffects(BasicEffect effect)
		{
			throw new NotImplementedException();
		}
	}
}
