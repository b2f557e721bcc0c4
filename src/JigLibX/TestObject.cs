/*
 * Builds a physics object out of three boxes sharing one collision skin. The body gets unit mass,
 * is moved ten units up with no rotation, and is then enabled.
 */
using JigLibX.Physics;
using JigLibX.Geometry;
using JigLibX.Collision;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace JigLibX
{
    public class TestObject : PhysicObject
    {
        public TestObject(Game game, Model model) : base(game, model)
        {
            body = new Body();
            collision = new CollisionSkin(body);
            // The corner and size arguments give a bar spanning x from -3 to 3 and y from 0 to 1.
            // The two 1x4x1 boxes span y from -3 to 1 at each end, forming an upside-down U.
            Box box = new Box(new Vector3(-3.0f, 0.0f, -0.5f), Matrix.Identity, new Vector3(6.0f, 1.0f, 1.0f));
            Box box2 = new Box(new Vector3(-3.0f, -3.0f, -0.5f), Matrix.Identity, new Vector3(1.0f, 4.0f, 1.0f));
            Box box3 = new Box(new Vector3(2.0f, -3.0f, -0.5f), Matrix.Identity, new Vector3(1.0f, 4.0f, 1.0f));
            collision.AddPrimitive(box, new MaterialProperties(0.2f, 0.7f, 0.6f));
            collision.AddPrimitive(box2, new MaterialProperties(0.2f, 0.7f, 0.6f));
            collision.AddPrimitive(box3, new MaterialProperties(0.2f, 0.7f, 0.6f));
            body.CollisionSkin = collision;
            SetMass(1.0f);
            body.MoveTo(Vector3.Up * 10, Matrix.Identity);
            body.EnableBody();
        }

        public override void ApplyEffects(BasicEffect effect)
        {
        }
    }
}
