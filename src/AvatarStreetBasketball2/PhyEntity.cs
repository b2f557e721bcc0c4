/*
 * Pairs a drawn Entity with a hidden JigLibX triangle-mesh collision object loaded from "Mallas/"
 * + path + sufijoFisico. Setting Position moves the collision mesh and the drawn model together,
 * and SetActive also switches the physics body on or off, parking inactive instances at a distant
 * position spaced out by a static counter.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

using JigLibX;
using JigLibX.Geometry;
using JigLibX.Physics;
using JigLibX.Collision;

using SkinnedModel;


namespace AvatarStreetBasketball2
{
    public class PhyEntity : Entity
    {
        public const string NO_PREFIJO_FISICO = "";
        public const string DEFAULT_PREFIJO_FISICO = "_fisica";

        /// <summary>
        /// Counts every PhyEntity constructed, across all scenes, and is used only to spread out
        /// basePosition.
        /// </summary>
        private static int index = 0;
        private Vector3 basePosition;

        
        private TriangleMeshObject triangleMesh;

        /// <summary>
        /// The base constructor never assigns Position, so the overridden setter, which needs
        /// triangleMesh, cannot run before triangleMesh exists.
        /// </summary>
        public PhyEntity(cBase dBase, System.Collections.Generic.List<Entity> scene,
            string path, cTipoRender tipoRender, string texturePath, string sufijoFisico)
            : base(dBase,scene,path,tipoRender,texturePath)
        {
            triangleMesh = new TriangleMeshObject(
                dBase.game,
                dBase.game.Content.Load<Model>("Mallas/" + path + sufijoFisico),
                Matrix.Identity,
                Vector3.Zero);
            triangleMesh.Visible = false;
            // The first instance parks at (99999, -99999, -99999) and the second at (109998,
            // -99999, -99999).
            basePosition = new Vector3(99999 + 9999 * index, -99999, -99999);
            ++index;
        }

        private void SetSkinInfoName(string name)
        {
            triangleMesh.PhysicsSkin.Name = "defaultPhyEntity";
        }

        public string SkinName { get { return triangleMesh.PhysicsSkin.Name; } }

        public override void SetActive(bool active, Vector3 pos)
        {
            if (active)
            {
                triangleMesh.PhysicsBody.SetActive();
                Position = pos;
                Fading = 1;
            }
            else
            {
                // The body is switched off, and the entity is sent to its own basePosition instead
                // of the base class's shared far point.
                triangleMesh.PhysicsBody.SetInactive();
                Position = basePosition;
                Fading = 0;
            }
        }

        public override Vector3 Position
        {
            get
            {
                return position;
            }
            set
            {
                // Moves the collision mesh before storing the value, keeping physics and drawing
                // at the same point.
                triangleMesh.NewPosition(value);
                position = value;
            }
        }
    }
}
