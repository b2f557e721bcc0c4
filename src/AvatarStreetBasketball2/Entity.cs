/*
 * Loads a model, and an optional texture, through the game's content manager and draws it with one
 * of several built-in XNA effects chosen by its cTipoRender value, with optional skeletal
 * animation. Each frame Draw rebuilds the world matrix from scale, lookAtAngleModel and position,
 * forces a fixed set of device states, dispatches through SubDraw to the draw method for the mode,
 * and then forces the same states again. GenerateShadow reuses the same meshes and effects to draw
 * a black, flattened copy. Fading, clamped to 0..1, hides the entity from both passes once it
 * reaches 0.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

using SkinnedModel;
using JigLibX.Geometry;
using JigLibX.Physics;
using JigLibX.Collision;


namespace AvatarStreetBasketball2
{
    public class Entity
    {
        /// <summary>
        /// Pass this as texturePath to skip loading a texture. The texture field then stays null,
        /// and each effect keeps the texture it already has from the model.
        /// </summary>
        public const string NO_TEXTURA = "NO_TEXTURA";
        /// <summary>
        /// Copied into BasicEffect.SpecularColor by the normal and normalNoCulled modes; the zero
        /// default gives no specular highlight.
        /// </summary>
        public Vector3 SpecularColor = Vector3.Zero;
        /// <summary>
        /// Picks both the draw path and the effect type each mesh effect is cast to. It must match
        /// the effects the model was built with, or those casts throw InvalidCastException.
        /// </summary>
        public cTipoRender tipoRender;

        /// <summary>
        /// Read only by the normal, normalNoCulled and skinned draw methods; the environment and
        /// alpha-test modes ignore it.
        /// </summary>
        public bool LightEnabled = false;
        /// <summary>
        /// Filled by GuardarEstadosDeRender with whatever the device holds at the moment of the
        /// call.
        /// </summary>
        private BlendState BlendState;
        private RasterizerState RasterizerState;
        private DepthStencilState DepthStencilState;
        private SamplerState SamplerState;

        /// <summary>
        /// PhyEntity reads and writes this directly inside its own Position override.
        /// </summary>
        protected Vector3 position = Vector3.Zero;
        private Vector3 rotation = Vector3.Zero;
        private Vector3 scale = Vector3.One;

        private cBase dBase;

        /// <summary>
        /// Yaw in radians around the Y axis; Draw negates it when it builds localWorld.
        /// </summary>
        protected float lookAtAngleModel = 0;
        private Model modelShadow;
        /// <summary>
        /// Every effect receives this as its world matrix. Draw rebuilds it while autoLocalWorld is
        /// true; otherwise it keeps whatever was set through LocalWorld. GenerateShadow does not
        /// rebuild it, so shadows use the value from the most recent Draw.
        /// </summary>
        private Matrix localWorld;
        public Texture2D texture;
        private string modelName;
        private bool autoLocalWorld = true;
        private Model modeloGPU;

        /// <summary>
        /// Name of the clip last requested through PasarAAnimacion.
        /// </summary>
        private string animacionActual;
        /// <summary>
        /// Read from the model's Tag and set only for skinned entities, so the animation methods
        /// need tipoRender to be skinned.
        /// </summary>
        private SkinningData skinningData;
        private AnimationPlayer animationPlayer;
        /// <summary>
        /// Holds the clips registered by AddAnimationToDictionary. While it is empty, the skinned
        /// passes do not upload bone transforms.
        /// </summary>
        private Dictionary<string, AnimationClip> clipDictionary = new Dictionary<string, AnimationClip>();

        /// <summary>
        /// Backing field for Fading, which the setter keeps within 0..1.
        /// </summary>
        private float fading = 1;

        public bool drawBloqueado = false;


        /// <summary>
        /// The entity adds itself to scene unless scene is null. Both branches load "Mallas/" +
        /// path; the skinned branch also requires a SkinningData Tag and builds the AnimationPlayer
        /// from it.
        /// </summary>
        public Entity(cBase dBase, List<Entity> scene, string path, cTipoRender tipoRender, string texturePath)
        {
            this.dBase = dBase;

            modelName = path;

            if (scene != null)
                scene.Add(this);

            this.tipoRender = tipoRender;
            this.localWorld = Matrix.Identity;

            if (texturePath != NO_TEXTURA)
                texture = dBase.game.Content.Load<Texture2D>("Texturas/" + texturePath);

            if (tipoRender == cTipoRender.skinned)
            {
                modeloGPU = dBase.game.Content.Load<Model>("Mallas/" + path);

                skinningData = modeloGPU.Tag as SkinningData;
                // A skinned model without a SkinningData Tag cannot be animated, so construction
                // fails here rather than at the first animation call.
                if (skinningData == null)
                    throw new System.InvalidOperationException
                        ("This model does not contain a SkinningData tag.");

                animationPlayer = new AnimationPlayer(skinningData);
            }
            else
            {
                modeloGPU = dBase.game.Content.Load<Model>("Mallas/" + path);
                // Only non-skinned entities get modelShadow, and it refers to the same Model
                // instance as modeloGPU.
                modelShadow = modeloGPU;
            }
        }

        /// <summary>
        /// Reserves the already loaded clip from skinningData
        /// into a dictionary.
        /// </summary>
        public void AddAnimationToDictionary(string animationName)
        {
            // Copies the named clip out of the model's clips. Dictionary.Add throws if that name
            // was already added. Valid only for skinned entities.
            clipDictionary.Add(
                animationName,
                skinningData.AnimationClips[animationName]);
        }

        /// <summary>
        /// Gets a clip from the clip dictionary
        /// </summary>
        private AnimationClip GetAnimationFromDictionary(string animationName)
        {
            // For a name that was never added, TryGetValue leaves clip null, and this method
            // returns that null.
            AnimationClip clip;
            clipDictionary.TryGetValue(animationName, out clip);
            return clip;
        }

        /// <summary>
        /// Records the name, then starts the player on the registered clip. The clip must first
        /// have been added with AddAnimationToDictionary.
        /// </summary>
        public void PasarAAnimacion(string animationName)
        {
            animacionActual = animationName;
            animationPlayer.StartClip(
                GetAnimationFromDictionary(animationName));
        }

        /// <summary>
        /// Ask the current animation will be
        /// finished.
        /// </summary>
        public bool AnimationEnded()
        {
            // Returns false until some clip has been started, so a fresh entity never reports an
            // ended animation.
            return animationPlayer.CurrentClip != null && animationPlayer.EndState;
        }

        /// <summary>
        /// Updates the animation playing.
        /// </summary>
        public void UpdateAnimation(GameTime gameTime)
        {
            // Advances by the frame's elapsed time with an identity root transform; placement in
            // the world comes from localWorld instead.
            animationPlayer.Update(gameTime.ElapsedGameTime, true, Matrix.Identity);
        }

        /// <summary>
        /// Updates the animation playing until the end.
        /// </summary>
        public void UpdateAnimationUntilEnd(GameTime gameTime)
        {
            animationPlayer.UpdateUntilEnd(gameTime.ElapsedGameTime, true, Matrix.Identity);
        }

        /// <summary>
        /// The model is placed with localWorld * shadow, so the caller's shadow matrix projects it
        /// after the entity's own transform. Only the normal, enviroment and skinned modes are
        /// handled; any other tipoRender casts no shadow. Every effect property changed here is set
        /// again by the matching draw method on its next call.
        /// </summary>
        public void GenerateShadow(Matrix View, Matrix Projection, Matrix shadow)
        {
            // A fully faded entity casts no shadow.
            if (Fading <= 0)
                return;

            switch (tipoRender)
            {
                case cTipoRender.normal:
                    {
                        foreach (ModelMesh mesh in modeloGPU.Meshes)
                        {
                            foreach (Effect effect in mesh.Effects)
                            {
                                // This mode requires every effect in the model to be a
                                // BasicEffect.
                                BasicEffect basicEffect = (BasicEffect)effect;
                                basicEffect.World = localWorld * shadow;
                                basicEffect.View = View;
                                basicEffect.Projection = Projection;
                                // Turning the texture off and using a black diffuse gives a solid
                                // dark silhouette.
                                basicEffect.TextureEnabled = false;
                                basicEffect.DiffuseColor = Color.Black.ToVector3();
                                basicEffect.FogEnabled = false;
                            }
                            mesh.Draw();
                        } break;
                    }
                case cTipoRender.enviroment:
                    {
                        foreach (ModelMesh mesh in modeloGPU.Meshes)
                        {
                            foreach (Effect effect in mesh.Effects)
                            {
                                EnvironmentMapEffect environmentMapEffect = (EnvironmentMapEffect)effect;
                                environmentMapEffect.World = localWorld * shadow;
                                environmentMapEffect.View = View;
                                environmentMapEffect.Projection = Projection;
                                // A zero amount keeps the reflection map from tinting the shadow;
                                // DrawEnviroment sets it back to 1.
                                environmentMapEffect.EnvironmentMapAmount = 0;
                                environmentMapEffect.DiffuseColor = Color.Black.ToVector3();
                                environmentMapEffect.FogEnabled = false;
                            }
                            mesh.Draw();
                        } break;
                    }
                case cTipoRender.skinned:
                    {
                        foreach (ModelMesh mesh in modeloGPU.Meshes)
                        {
                            foreach (Effect effect in mesh.Effects)
                            {
                                SkinnedEffect skinnedEffect = (SkinnedEffect)effect;
                                // Bones take the current animation pose only when clips are
                                // registered, so the shadow follows the drawn pose.
                                if (clipDictionary.Count > 0)
                                    skinnedEffect.SetBoneTransforms(animationPlayer.SkinTransforms);
                                skinnedEffect.World = localWorld * shadow;
                                skinnedEffect.View = View;
                                skinnedEffect.Projection = Projection;
                                skinnedEffect.DiffuseColor = Color.Black.ToVector3();
                                skinnedEffect.FogEnabled = false;
                            }

                            mesh.Draw();
                        }
                        break;
                    }

            }

        }

        /// <summary>
        /// Hay que hacerlo antes de el reset
        /// </summary>
        protected void GuardarEstadosDeRender()
        {
            // Only sampler slot 0 is captured, the same slot that ResetearEstadosDeRender sets.
            this.BlendState = dBase.game.GraphicsDevice.BlendState;
            this.RasterizerState = dBase.game.GraphicsDevice.RasterizerState;
            this.DepthStencilState = dBase.game.GraphicsDevice.DepthStencilState;
            this.SamplerState = dBase.game.GraphicsDevice.SamplerStates[0];
        }

        protected void ResetearEstadosDeRender()
        {
            // Sets fixed defaults: opaque blending, counter-clockwise culling, the default depth
            // test and linear wrapping on sampler 0.
            dBase.game.GraphicsDevice.BlendState = BlendState.Opaque;
            dBase.game.GraphicsDevice.RasterizerState = RasterizerState.CullCounterClockwise;
            dBase.game.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
            dBase.game.GraphicsDevice.SamplerStates[0] = SamplerState.LinearWrap;
        }

        /// <summary>
        /// Example: with scale (2,2,2), lookAtAngleModel 0 and position (10,0,5), a model vertex at
        /// (1,0,0) becomes (2,0,0) and lands at (12,0,5).
        /// </summary>
        public void Draw(GameTime gameTime, Matrix view, Matrix projection)
        {
            // A fully faded entity returns before localWorld is rebuilt, so it keeps its last
            // world matrix.
            if (Fading <= 0)
                return;

            // Scale is applied before translation, so the model stands at Position whatever its
            // scale.
            if (autoLocalWorld)
                localWorld = Matrix.CreateScale(scale) * Matrix.CreateFromAxisAngle(Vector3.UnitY, -lookAtAngleModel) *
                           Matrix.CreateTranslation(position);

            GuardarEstadosDeRender();

            // Resetting before SubDraw keeps states left by earlier drawing, such as another
            // entity's CullNone, from affecting this model.
            ResetearEstadosDeRender();

            SubDraw(gameTime, view, projection);

            // Resetting again undoes the CullNone that the NoCulled modes put on the device, so
            // later drawing is culled normally.
            ResetearEstadosDeRender();
        }

        /// <summary>
        /// Each cTipoRender value maps to one draw method; a value without a case draws nothing.
        /// </summary>
        protected void SubDraw(GameTime gameTime, Matrix view, Matrix projection)
        {
            switch (tipoRender)
            {
                case cTipoRender.normal:
                    DrawNormal(view, projection);
                    break;
                case cTipoRender.normalNoCulled:
                    DrawNormalNoCulled(view, projection);
                    break;
                case cTipoRender.alphaTestCulled:
                    DrawAlphaTestCulled(view, projection);
                    break;
                case cTipoRender.alphaTestNoCulled:
                    DrawAlphaTestNoCulled(view, projection);
                    break;
                case cTipoRender.skinned:
                    DrawSkinned(view, projection);
                    break;
                case cTipoRender.enviroment:
                    DrawEnviroment(view, projection);
                    break;
            }
        }

        /// <summary>
        /// Reflects dBase.TexturaEnviroment at full strength with a Fresnel factor of 1 and no
        /// specular from the map, lit by the effect's three default lights. Fog values are copied
        /// from dBase, but fog itself stays off in this mode.
        /// </summary>
        protected virtual void DrawEnviroment(Matrix view, Matrix projection)
        {
            foreach (ModelMesh mesh in modeloGPU.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {
                    EnvironmentMapEffect environmentMapEffect = (EnvironmentMapEffect)effect;
                    // Restores white diffuse after a shadow pass has left it black.
                    environmentMapEffect.DiffuseColor = Vector3.One;

                    if (texture != null)
                        environmentMapEffect.Texture = texture;

                    // EnableDefaultLighting sets up the three directional lights, which are then
                    // explicitly kept enabled.
                    environmentMapEffect.EnableDefaultLighting();

                    environmentMapEffect.EnvironmentMapAmount = 1.0f;
                    environmentMapEffect.FresnelFactor = 1.0f;
                    


                    environmentMapEffect.EnvironmentMapSpecular = Vector3.Zero;


                    environmentMapEffect.EnvironmentMap = dBase.TexturaEnviroment;

                    environmentMapEffect.World = localWorld;
                    environmentMapEffect.View = view;
                    environmentMapEffect.Projection = projection;
                    environmentMapEffect.FogEnabled = false;
                    environmentMapEffect.FogColor = dBase.FogColor;
                    environmentMapEffect.FogStart = dBase.FogStart;
                    environmentMapEffect.FogEnd = dBase.FogEnd;

                    environmentMapEffect.DirectionalLight0.Enabled = true;
                    environmentMapEffect.DirectionalLight1.Enabled = true;
                    environmentMapEffect.DirectionalLight2.Enabled = true;
                }
                mesh.Draw();
            }
        }

        protected virtual void DrawNormal(Matrix view, Matrix projection)
        {
            // ContentManager returns one shared Model for the same asset name, so entities using
            // the same path share these effects. That is why every property is written on every
            // draw.
            foreach (ModelMesh mesh in modeloGPU.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {

                    BasicEffect basicEffect = (BasicEffect)effect;
                    basicEffect.SpecularColor = SpecularColor;
                    basicEffect.DiffuseColor = Vector3.One;
                    // Texturing is always on here. When texture is null, the model's own texture
                    // is used.
                    basicEffect.TextureEnabled = true;

                    if (texture != null)
                        basicEffect.Texture = texture;

                    basicEffect.World = localWorld;
                    basicEffect.View = view;
                    basicEffect.Projection = projection;
                    basicEffect.FogEnabled = dBase.FogEnabled;
                    basicEffect.FogColor = dBase.FogColor;
                    basicEffect.FogStart = dBase.FogStart;
                    basicEffect.FogEnd = dBase.FogEnd;

                    if (LightEnabled)
                    {
                        basicEffect.LightingEnabled = true;
                        // With lighting on, only DirectionalLight0 gets a direction (straight
                        // down); lights 1 and 2 are enabled with whatever directions they already
                        // hold.
                        basicEffect.DirectionalLight0.Direction = Vector3.Down;
                        basicEffect.DirectionalLight0.Enabled = true;
                        basicEffect.DirectionalLight1.Enabled = true;
                        basicEffect.DirectionalLight2.Enabled = true;
                    }
                    else
                    {
                        // With lighting off, the mesh draws as texture times white diffuse, with
                        // no shading.
                        basicEffect.LightingEnabled = false;
                        basicEffect.DirectionalLight0.Enabled = false;
                        basicEffect.DirectionalLight1.Enabled = false;
                        basicEffect.DirectionalLight2.Enabled = false;
                    }

                }
                mesh.Draw();
            }
        }

        /// <summary>
        /// Works like DrawNormal, except culling is turned off on the device so both faces show,
        /// and each of the three lights gets its own direction. Draw resets the rasterizer state
        /// afterwards.
        /// </summary>
        protected virtual void DrawNormalNoCulled(Matrix view, Matrix projection)
        {
            dBase.game.GraphicsDevice.RasterizerState = RasterizerState.CullNone;

            foreach (ModelMesh mesh in modeloGPU.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {

                    BasicEffect basicEffect = (BasicEffect)effect;
                    basicEffect.SpecularColor = SpecularColor;
                    basicEffect.DiffuseColor = Vector3.One;
                    basicEffect.TextureEnabled = true;

                    if (texture != null)
                        basicEffect.Texture = texture;

                    basicEffect.World = localWorld;
                    basicEffect.View = view;
                    basicEffect.Projection = projection;
                    basicEffect.FogEnabled = dBase.FogEnabled;
                    basicEffect.FogColor = dBase.FogColor;
                    basicEffect.FogStart = dBase.FogStart;
                    basicEffect.FogEnd = dBase.FogEnd;

                    if (LightEnabled)
                    {
                        basicEffect.LightingEnabled = true;
                        basicEffect.DirectionalLight0.Direction = new Vector3(0.5f, 0.5f, 0.5f);
                        basicEffect.DirectionalLight0.Enabled = true;
                        basicEffect.DirectionalLight1.Direction = new Vector3(-0.5f, 0.5f, -0.5f);
                        basicEffect.DirectionalLight1.Enabled = true;
                        basicEffect.DirectionalLight2.Direction = new Vector3(-0.5f, 0.5f, 0.5f);
                        basicEffect.DirectionalLight2.Enabled = true;
                    }
                    else
                    {
                        basicEffect.LightingEnabled = false;
                        basicEffect.DirectionalLight0.Enabled = false;
                        basicEffect.DirectionalLight1.Enabled = false;
                        basicEffect.DirectionalLight2.Enabled = false;
                    }

                }
                mesh.Draw();
            }
        }

        /// <summary>
        /// AlphaTestEffect has no lighting, so LightEnabled and SpecularColor have no effect in the
        /// alpha-test modes. Culling stays counter-clockwise from Draw's reset.
        /// </summary>
        protected virtual void DrawAlphaTestCulled(Matrix view, Matrix projection)
        {
            foreach (ModelMesh mesh in modeloGPU.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {
                    AlphaTestEffect alphaTestEffect = (AlphaTestEffect)effect;
                    alphaTestEffect.DiffuseColor = Vector3.One;

                    if (texture != null)
                        alphaTestEffect.Texture = texture;

                    alphaTestEffect.World = localWorld;
                    alphaTestEffect.View = view;
                    alphaTestEffect.Projection = projection;
                    alphaTestEffect.FogEnabled = dBase.FogEnabled;
                    alphaTestEffect.FogColor = dBase.FogColor;
                    alphaTestEffect.FogStart = dBase.FogStart;
                    alphaTestEffect.FogEnd = dBase.FogEnd;
                }
                mesh.Draw();
            }
        }

        /// <summary>
        /// Alpha-test drawing with culling off; Draw restores culling afterwards.
        /// </summary>
        protected virtual void DrawAlphaTestNoCulled(Matrix view, Matrix projection)
        {
            dBase.game.GraphicsDevice.RasterizerState = RasterizerState.CullNone;

            foreach (ModelMesh mesh in modeloGPU.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {
                    AlphaTestEffect alphaTestEffect = (AlphaTestEffect)effect;
                    alphaTestEffect.DiffuseColor = Vector3.One;

                    if (texture != null)
                        alphaTestEffect.Texture = texture;

                    alphaTestEffect.World = localWorld;
                    alphaTestEffect.View = view;
                    alphaTestEffect.Projection = projection;
                    alphaTestEffect.FogEnabled = dBase.FogEnabled;
                    alphaTestEffect.FogColor = dBase.FogColor;
                    alphaTestEffect.FogStart = dBase.FogStart;
                    alphaTestEffect.FogEnd = dBase.FogEnd;
                }
                mesh.Draw();
            }
        }

        /// <summary>
        /// Unlike the other mode methods, this one is not virtual. The foreach casts every effect
        /// to SkinnedEffect.
        /// </summary>
        private void DrawSkinned(Matrix view, Matrix projection)
        {
            // Render the skinned mesh.
            foreach (ModelMesh mesh in modeloGPU.Meshes)
            {
                foreach (SkinnedEffect effect in mesh.Effects)
                {
                    // With no registered clips, the effect keeps whatever bone transforms it
                    // already holds.
                    if (clipDictionary.Count > 0)
                        effect.SetBoneTransforms(animationPlayer.SkinTransforms);

                    effect.SpecularColor = Vector3.Zero;

                    effect.DiffuseColor = Vector3.One;

                    if (texture != null)
                        effect.Texture = texture;

                    effect.World = localWorld;
                    effect.View = view;
                    effect.Projection = projection;
                    effect.FogEnabled = dBase.FogEnabled;
                    effect.FogColor = dBase.FogColor;
                    effect.FogStart = dBase.FogStart;
                    effect.FogEnd = dBase.FogEnd;

                    if (LightEnabled)
                    {
                        // EnableDefaultLighting runs first, and then DirectionalLight0 is pointed
                        // forward.
                        effect.EnableDefaultLighting();
                        effect.DirectionalLight0.Direction = Vector3.Forward;
                        effect.DirectionalLight0.Enabled = true;
                        effect.DirectionalLight1.Enabled = true;
                        effect.DirectionalLight2.Enabled = true;
                    }
                    else
                    {
                        // White ambient light stands in for the disabled directional lights,
                        // giving full-brightness shading.
                        effect.AmbientLightColor = Color.White.ToVector3();
                        effect.DiffuseColor = Color.White.ToVector3();
                        effect.DirectionalLight0.Enabled = false;
                        effect.DirectionalLight1.Enabled = false;
                        effect.DirectionalLight2.Enabled = false;
                    }

                }

                //Draw the mesh.
                mesh.Draw();
            }
        }

        public string ModelName { get { return modelName; } }

        /// <summary>
        /// When false, Draw stops rebuilding localWorld and uses the matrix set through LocalWorld
        /// as it is.
        /// </summary>
        public bool AutoLocalWorld { get { return autoLocalWorld; } set { autoLocalWorld = value; } }

        /// <summary>
        /// Both go through the Fading setter, so a Fading of 0.8 plus IncrementarFading(0.5) gives
        /// 1, not 1.3.
        /// </summary>
        public void IncrementarFading(float f) { Fading += f; }
        public void DecrementarFading(float f) { Fading -= f; }

        /// <summary>
        /// An active entity gets full fade and the given position. An inactive one fades to 0, so
        /// Draw and GenerateShadow skip it, and it moves to 999999 on each axis; pos is ignored in
        /// that case.
        /// </summary>
        public virtual void SetActive(bool active, Vector3 pos)
        {
            if (active)
            {
                Fading = 1;
                Position = pos;
            }
            else
            {
                Fading = 0;
                Position = 999999 * Vector3.One;
            }
        }

        /// <summary>
        /// Clamped to 0..1: assigning -0.2 stores 0, and assigning 1.5 stores 1.
        /// </summary>
        public float Fading { get { return fading; }
            set { fading = value;
            if (fading < 0) fading = 0;
            if (fading > 1) fading = 1;
        }
        }

        /// <summary>
        /// A value set here lasts only while AutoLocalWorld is false; otherwise the next Draw
        /// overwrites it.
        /// </summary>
        public Matrix LocalWorld { get { return localWorld; } set { localWorld = value; } }
        public Vector3 Scale { get { return scale; } set { scale = value; } }
        public Model Model { get { return modeloGPU; } set { modeloGPU = value; } }
        public Vector3 Rotation { get { return rotation; } set { rotation = value; } }
        /// <summary>
        /// These set one component on the field itself. Through the Rotation property, the
        /// component would belong to a returned copy of the struct.
        /// </summary>
        public void RotationX(float rotX) { rotation.X = rotX; }
        public void RotationY(float rotY) { rotation.Y = rotY; }
        public void RotationZ(float rotZ) { rotation.Z = rotZ; }
        /// <summary>
        /// PhyEntity overrides this to move its physics body as well. SetActive assigns through the
        /// property, so the override applies.
        /// </summary>
        public virtual Vector3 Position { get { return position; } set { position = value; } }
    }
}
