using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using JigLibX.Physics;

namespace JigLibX
{
    /// <summary>
    /// Primitiva para la clase PhysicObject que será una esfera
    /// </summary>
    public class SphereObject : PhysicObject
    {
        /// <summary>
        /// Constructor de la clase
        /// </summary>
        /// <param name="game"></param>
        /// <param name="model"></param>
        /// <param name="radius">radio de la esfera</param>
        /// <param name="orientation">Orientación inicial de la esfera</param>
        /// <param name="position">Posición inicial de la esfera</param>
        public SphereObject(Game game, Model model, float radius, Matrix orientation, Vector3 position)
            : base(game, model)
        {
            body = new Body();

            collision = new JigLibX.Collision.CollisionSkin(body);
            // The sphere is centred on the body origin. The three values are the material's
            // elasticity, static roughness and dynamic roughness.
            collision.AddPrimitive(new JigLibX.Geometry.Sphere(Vector3.Zero, radius), new JigLibX.Collision.MaterialProperties(0.9f, 0.7f, 0.6f));
            body.CollisionSkin = collision;

            // SetMass returns the centre of mass. Adding it to the start position keeps the shape
            // where the caller asked.
            Vector3 com = SetMass(10.0f);

            body.MoveTo(position + com, orientation);
            body.EnableBody();

            // Scaling by the radius expects a model of unit radius, so the drawn sphere matches
            // the collision sphere.
            scale = Vector3.One * radius;
        }

        public override void ApplyEffects(BasicEffect effect)
        {
            effect.DiffuseColor = color;
        }
    }
}
