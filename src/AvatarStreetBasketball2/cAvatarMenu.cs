using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace AvatarStreetBasketball2
{
    /// <summary>
    /// Clase que genera al avatar del menu
    /// </summary>
    public class cAvatarMenu
    {
        cBase dBase;
        Matrix world, projection;

        /// <summary>
        /// Starts equal to the on-screen position, so the avatar is already in view on the first
        /// frame.
        /// </summary>
        Vector3 posicionAvatar = new Vector3(1.3f, -0.76f, 1.5f);
        Vector3 posicionAvatarMenu = new Vector3(1.3f, -0.76f, 1.5f);
        /// <summary>
        /// Off-screen target, 3 units right of the menu spot.
        /// </summary>
        Vector3 posicionAvatarFuera = new Vector3(4.3f, -0.76f, 1.5f);

        //bone transforms in world space
        List<Matrix> bonesWorldSpace;

        //Animations manager
        cManejadorAnimacionesAvatar manejadorAnimaciones;

        public cAvatarMenu(cBase dBase)
        {
            this.dBase = dBase;

            projection = Matrix.CreatePerspectiveFieldOfView(
                MathHelper.ToRadians(45.0f),
                dBase.game.GraphicsDevice.Viewport.AspectRatio,
                0.1f, 10000.0f);

            world = Matrix.Identity;


            // The list is filled with identities because capacity alone leaves Count at zero and
            // the indexer assignment in BonesToWorldSpace would throw.
            bonesWorldSpace = new List<Matrix>(AvatarRenderer.BoneCount);
            for (int i = 0; i < AvatarRenderer.BoneCount; i++)
            {
                bonesWorldSpace.Add(Matrix.Identity);
            }

            manejadorAnimaciones = new cManejadorAnimacionesAvatar(dBase.game, new Random());

        }

        /// <summary>
        /// Helper method to update the avatar's bone heirarchy
        /// </summary>
        /// <param name="renderer">AvatarRenderer</param>
        /// <param name="boneTransformList">The list of bones for the current animation clip. This is of type
        /// IList so that the AvatarMotion.CurrentBoneTransforms list could be used, but could also be 
        /// a list of static bone transforms.</param>
        private static void BonesToWorldSpace(AvatarRenderer renderer,
                                                 IList<Matrix> boneTransformList,
                                                 List<Matrix> boneToUpdate)
        {
            //get the three lists, bind pose and parent bones never change
            IList<Matrix> bind = renderer.BindPose;
            IList<Matrix> bones = boneTransformList;
            IList<int> indexes = renderer.ParentBones;

            // Each parent index must be lower than its child's, so the parent entry was already
            // updated earlier in this pass.
            for (int i = 0; i < AvatarRenderer.BoneCount; ++i)
            {
                //end result will be the avatar's world
                Matrix parent = (indexes[i] != -1) ? boneToUpdate[indexes[i]] : renderer.World;

                //update the bone at index i
                boneToUpdate[i] = bones[i] * bind[i] * parent;
            }
        }


        /// <summary>
        /// Logica del avatar
        /// </summary>
        /// <param name="gameTime">Variable Tiempo de juego de XNA Framework</param>
        /// <param name="menu">Flag que indica si se debe poner el avatar delante</param>
        public void Update(GameTime gameTime, bool menu)
        {
            //Si el avatarRenderer esta listo y menu es true, hay que mover el avatar para mostrarlo
            if (menu && dBase.avatarRenderer != null && dBase.avatarRenderer.State == AvatarRendererState.Ready)
            {
                // 0.01 units per millisecond is 10 units per second, so the 3-unit slide takes
                // about 300 ms. The avatar also slides away while the renderer is not ready, even
                // with menu true.
                posicionAvatar.X -= 0.01f * gameTime.ElapsedGameTime.Milliseconds;
                if (posicionAvatar.X < posicionAvatarMenu.X)
                {
                    // Clamping assigns the exact stored value, which is what lets Showing compare
                    // floats with ==.
                    posicionAvatar.X = posicionAvatarMenu.X;
                }
            }
            //Si no hay que moverlo para que se vaya
            else
            {
                posicionAvatar.X += 0.01f * gameTime.ElapsedGameTime.Milliseconds;
                if (posicionAvatar.X > posicionAvatarFuera.X)
                {
                    posicionAvatar.X = posicionAvatarFuera.X;
                }
            }

            //Actualizar la animacion
            manejadorAnimaciones.Update(gameTime);
        }

        /// <summary>
        /// Flag para saber si el avatar está a la vista
        /// </summary>
        public bool Showing
        {
            get
            {
                return posicionAvatar.X == posicionAvatarMenu.X;
            }
        }


        /// <summary>
        /// Método Draw
        /// </summary>
        /// <param name="spritebatch">Sprite batch para los overlays 2D, no se utiliza en esta clase</param>
        public void Draw(SpriteBatch spritebatch)
        {
            if (dBase.avatarRenderer != null)
            {
                if (dBase.avatarRenderer.State == AvatarRendererState.Ready)
                {
                    dBase.avatarRenderer.Projection = Matrix.CreatePerspectiveFieldOfView(
                    MathHelper.ToRadians(45.0f),
                    dBase.game.GraphicsDevice.Viewport.AspectRatio,
                    .01f, 200.0f);

                    // The camera sits at (0, 0, 4) and looks at a point 1.2 units above the world
                    // origin, since world is the identity.
                    dBase.avatarRenderer.View = Matrix.CreateLookAt(
                        4 * Vector3.UnitZ,
                        world.Translation + new Vector3(0, 1.2f, 0), Vector3.Up);


                    // World must be set before BonesToWorldSpace, because root bones (parent -1)
                    // take renderer.World as their parent.
                    dBase.avatarRenderer.World = Matrix.CreateRotationY(MathHelper.ToRadians(180)) * Matrix.CreateTranslation(posicionAvatar);

                    BonesToWorldSpace(dBase.avatarRenderer, manejadorAnimaciones.GetActualAnimationBoneTransforms(), bonesWorldSpace);

                    dBase.avatarRenderer.Draw(manejadorAnimaciones.CurrentBoneTransforms, manejadorAnimaciones.CustomExpression);
                }
            }
        }

        /// <summary>
        /// Brings the angle into [-π, π]; for example 4 rad becomes about -2.28.
        /// </summary>
        private float WrapAngle(float radians)
        {
            while (radians < -MathHelper.Pi)
            {
                radians += MathHelper.TwoPi;
            }
            while (radians > MathHelper.Pi)
            {
                radians -= MathHelper.TwoPi;
            }
            return radians;
        }

        public float TurnToFace(Vector2 position, Vector2 faceThis, float currentAngle, float turnSpeed)
        {
            float x = faceThis.X - position.X;
            float y = faceThis.Y - position.Y;

            float desiredAngle = (float)Math.Atan2(y, x);

            // Wrapping picks the shorter direction of turn.
            float differenceAngle = WrapAngle(desiredAngle - currentAngle);

            // Limits each call to turnSpeed; with current 0, target π/2 and speed 0.1, the result
            // is 0.1.
            differenceAngle = MathHelper.Clamp(differenceAngle, -turnSpeed, turnSpeed);

            return WrapAngle(currentAngle + differenceAngle);
        }
    }
}
