/*
 * Drives a player avatar in a basketball game. Each Update reads gamepad state and runs a state
 * machine that walks, runs, prepares and releases shots. It then rebuilds the avatar's world
 * matrix and places a camera that orbits behind it. The state machine picks animations through
 * cManejadorAnimacionesAvatar, starts and stops looping footstep sounds, and positions helper
 * entities in the shared scene: ball, stretcher, direction arrow and two shot-power markers. Bone
 * transforms are converted to world space each frame so the ball can follow a skeleton bone, and a
 * finished throw is reported once through BalonLanzado together with posicionParaTirarElBalon;
 * GenerateShadow must run before Draw in a frame, because it saves the renderer's world matrix
 * that Draw restores.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using EasyStorage;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Net;
#endregion

namespace AvatarStreetBasketball2
{
    public class cAvatar
    {
        // Camera movement values
        float cameraArc; // The angle to tilt the camera around the right axis
        /// <summary>
        /// Kept between 45 and 135 degrees (in radians) by HandleCameraInput; 90 degrees is the
        /// rest position the camera swings back to near the court ends.
        /// </summary>
        float cameraRotation; // The angle to rotate the camera around the up axis
        /// <summary>
        /// Changed by the triggers at up to 0.5 per frame and clamped to the two constants below;
        /// it also sets the look-at height, half of it above the avatar.
        /// </summary>
        float cameraDistance = 20; // How far away from the target the camera should be
        private const float CameraMaxDistance = 40;
        private const float CameraMinDistance = 10;
        /// <summary>
        /// Radians per elapsed millisecond used to swing cameraRotation back to 90 degrees; a 16 ms
        /// frame moves it 0.064 radians.
        /// </summary>
        private float velocidadVueltaAPosicionRotacionCamara = 0.004f;

        /// <summary>
        /// Unit vector of the avatar's last real displacement, set in Update; throw states face it
        /// when auto-aim is off, and auto-aim overwrites it with the direction to the target.
        /// </summary>
        Vector3 direction;
        /// <summary>
        /// Reset from world.Forward at the start of every frame, then replaced by the stick or aim
        /// direction; it becomes world.Forward at the end of UpdateAvatarMovement.
        /// </summary>
        Vector3 avatarForward;

        /// <summary>
        /// Per-frame displacement; reset to zero each frame so only the walking and running
        /// branches of MoverAvatar move the avatar.
        /// </summary>
        Vector3 translate;
        /// <summary>
        /// Stick input, or a constant full-forward UnitY when not playing.
        /// </summary>
        Vector2 leftThumbStick;

        /// <summary>
        /// Movement and shot states; a shot runs preparandoTiro, tirando, finalizarTiro and back to
        /// parado, advancing on a button release and on the end of blocking animations.
        /// </summary>
        enum cEstados
        {
            parado, 
            andando,
            corriendo,
            preparandoTiro,
            tirando,
            finalizarTiro
        };
        /// <summary>
        /// Shot kind chosen when the button is pressed: A gives normal, X gives gancho, and either
        /// gives camilla while on the stretcher.
        /// </summary>
        enum cTipoTiro
        {
            normal,
            gancho, 
            camilla
        };
        cEstados estado;
        cTipoTiro tipoTiro;
        cBase dBase;
        /// <summary>
        /// Passed to the animation manager; the shot-variant roll in UpdateAvatarMovement draws
        /// from dBase.random instead.
        /// </summary>
        System.Random random;

        /// <summary>
        /// Ball position captured on the frame the throw animation ends, meant to be read together
        /// with BalonLanzado.
        /// </summary>
        public Vector3 posicionParaTirarElBalon = Vector3.Zero;


        /// <summary>
        /// Ball placement relative to bone 49: scaled to 0.45 and dropped 0.08 units; the rotation
        /// factors all use zero angles and leave it unrotated.
        /// </summary>
        Matrix offsetBalon = Matrix.CreateScale(0.45f) * Matrix.CreateRotationX(0) * Matrix.CreateRotationY(0) * Matrix.CreateRotationY(0) * Matrix.CreateTranslation(new Vector3(0, -0.08f, 0));

        /// <summary>
        /// Marker scaled with the current shot power each ready frame.
        /// </summary>
        Entity poderTiro;
        /// <summary>
        /// Marker that keeps the size and facing of the last charged shot.
        /// </summary>
        Entity poderTiroAnterior;
        /// <summary>
        /// Matrix of the last charged marker with the avatar's X and Z removed, so it can be
        /// re-anchored wherever the avatar stands; QuitarIndicadorTiroAnterior moves it far away.
        /// </summary>
        Matrix worldParaPoderDeTiroAnterior;
        Entity flechaDireccion;

        // Camera Matrices
        Matrix world = Matrix.Identity;
        Matrix view;
        Matrix projection;
        /// <summary>
        /// Model offset applied before the avatar's world; zero normally, shifted while on the
        /// stretcher.
        /// </summary>
        Vector3 offsetAvatar = Vector3.Zero;

        Vector3 cameraPosition;

        /// <summary>
        /// Set once per throw; the BalonLanzado getter reads and clears it.
        /// </summary>
        bool balonLanzado = false;

        Entity entidadCamilla;
        Entity entidadBalon;
        /// <summary>
        /// Ball scale; reset to 0.01 when a throw finishes and grown back to 1 by
        /// IncrementarEscalaEntidadBalon.
        /// </summary>
        Vector3 escalaEntidadBalon = 0.01f * Vector3.One;

        /// <summary>
        /// Reading consumes the event: the first read after a throw returns true and later reads
        /// return false until the next throw, so only one caller should poll it.
        /// </summary>
        public bool BalonLanzado
        {
            get
            {
                if (balonLanzado)
                {
                    balonLanzado = false;
                    return true;
                }
                return false;
            }
        }

        #region Fields

        /// <summary>
        /// World-space matrix per avatar bone, refilled by BonesToWorldSpace on each frame the
        /// renderer is ready; index 49 anchors the ball.
        /// </summary>
        List<Matrix> bonesWorldSpace;
        cSound avatarCaminando;
        cSound avatarCorriendo;
        private bool noParticulasEsteFrame = true;

        #endregion

        /// <summary>
        /// Creates the helper entities in the shared scene list; ball and stretcher start 999999
        /// units below the court so they stay out of view until the first ready frame positions
        /// them.
        /// </summary>
        public cAvatar(cBase dBase, System.Random random, List<Entity> scene,
            SoundManager soundManager, List<ParticleSystem3D> listaParticulas)
        {
            this.dBase = dBase;
            this.random = random;
            flechaDireccion = new Entity(dBase, scene, "plano", cTipoRender.alphaTestNoCulled, "flechaDireccion");
            // Arrow starts hidden; UpdateAvatarMovement shows it unless the difficulty is locura.
            flechaDireccion.Fading = 0f;
            flechaDireccion.AutoLocalWorld = false;

            // Índicador presente del poder de tiro
            poderTiro = new Entity(dBase, scene, "plano", cTipoRender.alphaTestNoCulled, "poderTiro_1");
            poderTiro.AutoLocalWorld = false;
            poderTiroAnterior = new Entity(dBase, scene, "plano", cTipoRender.alphaTestNoCulled, "poderTiro_2");
            poderTiroAnterior.AutoLocalWorld = false;

            entidadBalon = new Entity(dBase, scene, "balon", cTipoRender.normal, "pelota");
            entidadBalon.LightEnabled = true;
            entidadBalon.AutoLocalWorld = false;
            entidadBalon.LocalWorld = Matrix.CreateTranslation(999999 * Vector3.Down);

            entidadCamilla = new Entity(dBase, scene, "camilla", cTipoRender.normal, "NO_TEXTURA");
            entidadCamilla.AutoLocalWorld = false;
            entidadCamilla.LocalWorld = Matrix.CreateTranslation(999999 * Vector3.Down);

            // Camera starts tilted pi/10 (18 degrees) and at the 90-degree rest rotation.
            cameraArc = MathHelper.Pi / 10.0f;
            cameraRotation = GetRadians(90);

            // Use a 45 degree field of view when creating the projection matrix
            projection = Matrix.CreatePerspectiveFieldOfView(
                MathHelper.ToRadians(45.0f),
                dBase.game.GraphicsDevice.Viewport.AspectRatio,
                0.1f, 10000.0f);

            world = Matrix.Identity;

            // Pre-filled with identity matrices because BonesToWorldSpace writes by index and
            // reads parent entries from the same list.
            bonesWorldSpace = new List<Matrix>(AvatarRenderer.BoneCount);
            for (int i = 0; i < AvatarRenderer.BoneCount; i++)
                bonesWorldSpace.Add(Matrix.Identity);
            
            avatarCaminando = new cSound(dBase, "avatarCaminando", true);
            avatarCorriendo = new cSound(dBase, "avatarCorriendo", true);

            manejadorAnimaciones = new cManejadorAnimacionesAvatar(dBase.game, random);
            estelaCabezaZombie = new cEstelaCabezaZombie(dBase, listaParticulas);
        }
        
        /// <summary>
        /// Moves the avatar back to the origin but keeps its facing.
        /// </summary>
        public void ResetAvatarPosition()
        {
            world.Translation = Vector3.Zero;
        }
        
        /// <summary>
        /// Returns to idle, hides the previous-shot marker and starts the idle animation; the
        /// avatar is not moved.
        /// </summary>
        public void Reset()
        {
            QuitarIndicadorTiroAnterior();
            estado = cEstados.parado;
            manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.paradoA, false, 2f);
        }

        // Just a helper function to turn degrees to radians
        float GetRadians(float degree)
        {
            // For 90 this gives 180 * pi / 360 = pi/2.
            return ((2 * degree) * (float)Math.PI / 360.0f);
        }

        public Vector3 Direction
        {
            get { return direction; }
        }

        // Returns how far the camera can see
        public int FarClip
        {
            get { return 100; }
        }

        // Returns the camera's View Matrix
        public Matrix CameraView
        {
            get { return view; }
        }

        // Returns the camera's Projection Matrix
        public Matrix CameraProjection
        {
            get { return projection; }
        }

        /// <summary>
        /// Returns the avatar's world matrix, the frame the camera orbits around.
        /// </summary>
        public Matrix CameraWorld
        {
            get { return world; }
        }

        public Vector3 AvatarPosition
        {
            get { return world.Translation; }
        }

        /// <summary>
        /// Rotates the camera around the target and zooms in and out.
        /// </summary>
        void HandleCameraInput(GameTime gameTime, Vector3 targetPosition,
        GamePadState currentGamePadState, GamePadState lastGamePadState)
        {
            // Check for input to rotate the camera.
            cameraDistance += currentGamePadState.Triggers.Left * 0.5f;
            // Left trigger pulls the camera out and right trigger pushes it in, up to 0.5 units
            // per frame each; the clamp below keeps the result within 10 to 40.
            cameraDistance -= currentGamePadState.Triggers.Right * 0.5f;

            Vector3 avatarPos = world.Translation;
            // Past Z -12.5 the camera can only swing down toward 90 degrees, and past 12.5 only up
            // toward it, stopping exactly at 90; from the other side it stays put. Stick rotation
            // works only strictly between -12.5 and 12.5.
            if (avatarPos.Z < -12.5f && cameraRotation > GetRadians(90))
            {
                cameraRotation -= velocidadVueltaAPosicionRotacionCamara * gameTime.ElapsedGameTime.Milliseconds;

                if (cameraRotation <= GetRadians(90))
                    cameraRotation = GetRadians(90);
            }
            else if (avatarPos.Z > 12.5f && cameraRotation < GetRadians(90))
            {
                cameraRotation += velocidadVueltaAPosicionRotacionCamara * gameTime.ElapsedGameTime.Milliseconds;
                if (cameraRotation >= GetRadians(90))
                    cameraRotation = GetRadians(90);
            }
            else if (avatarPos.Z > -12.5f && avatarPos.Z < 12.5f)
            {
                // The right stick turns the camera 0.1 radians per frame at full deflection, with
                // the direction flipped by the inverted-axes option.
                if (!dBase.EjesInvertidos)
                    cameraRotation -= currentGamePadState.ThumbSticks.Right.X * 0.1f;
                else
                    cameraRotation += currentGamePadState.ThumbSticks.Right.X * 0.1f;
            }

            // Clamp to 45..135 degrees, pi/4..3pi/4.
            if (cameraRotation >= GetRadians(135))
                cameraRotation = GetRadians(135);
            if (cameraRotation <= GetRadians(45))
                cameraRotation = GetRadians(45);

            if (cameraDistance > CameraMaxDistance)
                cameraDistance = CameraMaxDistance;
            else if (cameraDistance < CameraMinDistance)
                cameraDistance = CameraMinDistance;

            // Calculate the camera's position in the 3D world.
            cameraPosition = new Vector3(
            0,
            cameraDistance,
            (cameraDistance));
            // Start at (0, d, d), tilt by cameraArc around X, orbit by cameraRotation around Y,
            // then offset by the avatar position; with d = 20 the camera sits about 28.3 units
            // from the avatar.
            cameraPosition = Vector3.Transform(
            cameraPosition,
            Matrix.CreateRotationX(cameraArc));
            cameraPosition = Vector3.Transform(
            cameraPosition,
            Matrix.CreateRotationY(cameraRotation));
            cameraPosition += world.Translation;

            // Looks at a point above the avatar at half the distance, 10 units up when d = 20, so
            // zooming out also raises the aim point.
            view = Matrix.CreateLookAt(
                cameraPosition,
                world.Translation + new Vector3(0, (cameraDistance) / 2, 0),
                Vector3.Up);

            // With no renderer only the view field is updated.
            if (dBase.avatarRenderer != null)
            {
                dBase.avatarRenderer.View = view;
                dBase.avatarRenderer.Projection = projection;
            }
        }

        /// <summary>
        /// Rotates the avatar's body and head and moves the avatar with the
        /// left thumbstick.
        /// </summary>
        void HandleAvatarInput(GameTime gameTime, bool jugando, float power, bool hayQueCambiarDePosicion, Vector3 targetPosition,
            GamePadState currentGamePadState, GamePadState lastGamePadState, cTextWriter textWriter, bool encamillado, 
            bool acumulandoPoderPararTirar, bool autoApuntado, bool zombie, AvatarBasket.cDificultad dificultad)
        {
            // Pure pass-through; all movement logic is in UpdateAvatarMovement.
            UpdateAvatarMovement(gameTime, jugando, power, hayQueCambiarDePosicion, targetPosition, currentGamePadState, 
                lastGamePadState, textWriter, encamillado, acumulandoPoderPararTirar, autoApuntado, zombie, dificultad);
        }

        public bool SePuedeLanzarOtra
        {
            get
            {
                // New shots are blocked only during release and follow-through; preparandoTiro
                // still counts as ready.
                return (estado != cEstados.tirando && estado != cEstados.finalizarTiro);
            }
        }
        
        public Matrix GetWorldBalonRespectoAMano(bool encamillado)
        {
            // On the stretcher the ball follows the avatar's whole model transform at 0.001 scale
            // instead of a bone.
            if (encamillado)
                return Matrix.CreateScale(0.001f) * dBase.avatarRenderer.World;
            // Depends on bonesWorldSpace from BonesToWorldSpace; before the first ready frame it
            // holds identities, so the ball sits at the plain offsetBalon position.
            return offsetBalon * bonesWorldSpace[49];
        }
        public Vector3 GetPosicionBalonRespectoAMano(bool encamillado)
        {
            return GetWorldBalonRespectoAMano(encamillado).Translation;
        }
        /// <summary>
        /// Sets avatarForward, plus translate when not throwing; UpdateAvatarMovement applies and
        /// clamps translate afterwards.
        /// </summary>
        private void MoverAvatar(bool tirando, float velocidadMovimiento, Vector3 targetPosition, GameTime gameTime, bool autoApuntado)
        {
            if (tirando)
            {
                // With auto-aim the avatar turns to face targetPosition; otherwise it keeps
                // direction, the last movement direction.
                if (autoApuntado)
                {
                    direction = targetPosition - AvatarPosition;
                    direction.Normalize();
                }

                // Only the horizontal part is kept so the avatar stays upright.
                avatarForward.X = direction.X;
                avatarForward.Y = 0;
                avatarForward.Z = direction.Z;
                avatarForward = Vector3.Transform(avatarForward, Matrix.CreateRotationY(0));
                avatarForward.Normalize();
            }
            else
            {
                // Stick up maps to -Z, and the vector is rotated by cameraRotation, the same turn
                // applied to the camera offset, so pushing up moves away from the camera.
                avatarForward.X = leftThumbStick.X;
                avatarForward.Y = 0;
                avatarForward.Z = -leftThumbStick.Y;
                avatarForward = Vector3.Transform(avatarForward, Matrix.CreateRotationY(cameraRotation));
                // Callers reach this branch only with stick length above 0.2, so the vector being
                // normalized is not zero.
                avatarForward.Normalize();

                // Distance is speed * ms * 0.0018: walking (4) over a 16 ms frame moves 0.1152
                // units, running (16) moves 0.4608.
                translate = velocidadMovimiento * avatarForward * ((float)gameTime.ElapsedGameTime.TotalMilliseconds * 0.0018f);

                // Any movement hides the previous-shot marker.
                if (avatarForward.X != 0 || avatarForward.Z != 0)
                    QuitarIndicadorTiroAnterior();
            }
        }
        public void QuitarIndicadorTiroAnterior()
        {
            // Parks the marker 999999 units away; re-adding the avatar's X and Z later still
            // leaves it out of view.
            worldParaPoderDeTiroAnterior = Matrix.CreateTranslation(999999 * Vector3.One);
        }
        private void ComprobarSiSeQuiereLanzarNuevoTiro(bool hayQueCambiarDePosicion, GamePadState currentGamePadState, bool encamillado, bool zombie)
        {
            // Shots start only when the caller does not require a position change.
            if (!hayQueCambiarDePosicion)
            {
                // A is checked first, so holding both starts a normal shot; on the stretcher
                // either button gives the camilla shot.
                if (currentGamePadState.Buttons.A == ButtonState.Pressed)
                {
                    // Se quiere lanzar un nuevo tiro normal
                    if (encamillado)
                    {
                        tipoTiro = cTipoTiro.camilla;
                        manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.preparacionParaTiroDeBalon_3, false, 2);                        
                    }
                    else
                    {
                        tipoTiro = cTipoTiro.normal;
                        // tiroTipoA comes from the 95/5 roll made at the previous normal-shot
                        // release, so the preparation pose follows that earlier variant.
                        if (tiroTipoA)
                            manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.preparacionParaTiroDeBalon_1a, false, 2);
                        else
                            manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.preparacionParaTiroDeBalon_1b, false, 2);
                    }

                    // Refreshes the ball's model and texture before it becomes visible in
                    // preparandoTiro.
                    CambiarModeloBalonActual(zombie);

                    estado = cEstados.preparandoTiro;
                }
                else if (currentGamePadState.Buttons.X == ButtonState.Pressed)
                {
                    // Se quiere lanzar un nuevo tiro gancho
                    if (encamillado)
                    {
                        tipoTiro = cTipoTiro.camilla;
                        manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.preparacionParaTiroDeBalon_3, false, 2);
                    }
                    else
                    {
                        tipoTiro = cTipoTiro.gancho;
                        manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.preparacionParaTiroDeBalon_2, false, 2);
                    }

                    CambiarModeloBalonActual(zombie);

                    estado = cEstados.preparandoTiro;
                }
            }
        }

        public bool UltimoTiroGancho
        {
            get
            {
                // tipoTiro is kept after the throw, so this reports the last shot until a new one
                // starts.
                return tipoTiro == cTipoTiro.gancho;
            }
        }

        public int OriginalPPW { get { return 800; } }
        public int OriginalPPH { get { return 480; } }
        /// <summary>
        /// Scales 800x480 coordinates to 1024x768 and flips Y: (400, 240) becomes (512, -384).
        /// </summary>
        public Vector2 ConvertToOC(Vector2 pos)
        {
            Vector2 dRes;

            dRes.X = pos.X * 1024 / OriginalPPW;
            dRes.Y = pos.Y * -768 / OriginalPPH;

            return dRes;
        }


        /// <summary>
        /// Starts true; re-rolled at each normal-shot release.
        /// </summary>
        private bool tiroTipoA = true;

        cManejadorAnimacionesAvatar manejadorAnimaciones;


        Matrix worldBeforeShadow;
        float rotacionAvatar;

        public int indiceZombie = 0;

        cEstelaCabezaZombie estelaCabezaZombie;
        /// <summary>
        /// One frame of the state machine; a state change made here acts on the next frame, so
        /// pushing the stick from idle switches to andando without moving until the following call.
        /// </summary>
        private void UpdateAvatarMovement(GameTime gameTime, bool jugando, float power, bool hayQueCambiarDePosicion, 
            Vector3 targetPosition, GamePadState currentGamePadState, GamePadState lastGamePadState, 
            cTextWriter textWriter, bool encamillado, bool acumulandoPoderPararTirar, bool autoApuntado, bool zombie, AvatarBasket.cDificultad dificultad)
        {
            // Outside play the stick reads as fully forward (length 1), so the avatar runs forward
            // relative to the camera, with footstep sounds kept off.
            if (jugando)
                leftThumbStick = currentGamePadState.ThumbSticks.Left;
            else
                leftThumbStick = Vector2.UnitY;

            // The default is to keep the current facing and not move.
            avatarForward = world.Forward;
            translate = Vector3.Zero;

            if (encamillado)
                entidadCamilla.Fading = 1;
            else
                entidadCamilla.Fading = 0;

            switch (estado)
            {
                case cEstados.parado:
                    entidadBalon.Fading = 0;
                    IncrementarEscalaEntidadBalon(gameTime);
                    if (encamillado)
                        manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.encamillado, false, 2);
                    else
                        manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.paradoA, false, 2);

                    avatarCorriendo.Stop();
                    avatarCaminando.Stop();

                    // Above 0.8 is running and above 0.2 is walking; at or below 0.2 the avatar
                    // idles.
                    if (leftThumbStick.Length() > 0.8f)
                        estado = cEstados.corriendo;
                    else if (leftThumbStick.Length() > 0.2f)
                        estado = cEstados.andando;
                    else
                        estado = cEstados.parado;

                    ComprobarSiSeQuiereLanzarNuevoTiro(hayQueCambiarDePosicion, currentGamePadState, encamillado, zombie);

                    break;

                case cEstados.andando:
                    entidadBalon.Fading = 0;
                    IncrementarEscalaEntidadBalon(gameTime);
                    // Walking can switch straight to running; that frame does no movement.
                    if (leftThumbStick.Length() > 0.8f)
                        estado = cEstados.corriendo;
                    else if (leftThumbStick.Length() > 0.2f)
                    {
                        MoverAvatar(false, 4f, targetPosition, gameTime, autoApuntado);
                        if (encamillado)
                            manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.encamillado, false, 2);
                        else
                            manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.caminando, false, 1);
                        avatarCorriendo.Stop();

                        // The loop starts only if not already playing, so holding the stick does
                        // not restart it each frame.
                        if (!avatarCaminando.IsPlaying)
                            if (jugando)
                                avatarCaminando.RestartAndPlay();

                        estado = cEstados.andando;
                    }
                    else
                        estado = cEstados.parado;

                    ComprobarSiSeQuiereLanzarNuevoTiro(hayQueCambiarDePosicion, currentGamePadState, encamillado, zombie);

                    break;

                case cEstados.corriendo:
                    entidadBalon.Fading = 0;
                    IncrementarEscalaEntidadBalon(gameTime);
                    if (leftThumbStick.Length() > 0.8f)
                    {
                        MoverAvatar(false, 16f, targetPosition, gameTime, autoApuntado);
                        if (encamillado)
                            manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.encamillado, false, 2);
                        else
                            manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.corriendo, false, 1);
                        avatarCaminando.Stop();

                        if (!avatarCorriendo.IsPlaying)
                            if (jugando)
                                avatarCorriendo.RestartAndPlay();

                        estado = cEstados.corriendo;
                    }
                    else if (leftThumbStick.Length() > 0.2f)
                        estado = cEstados.andando;
                    else
                        estado = cEstados.parado;

                    ComprobarSiSeQuiereLanzarNuevoTiro(hayQueCambiarDePosicion, currentGamePadState, encamillado, zombie);

                    break;

                case cEstados.preparandoTiro:
                    // Ball visible while preparing; the avatar faces the aim or last direction
                    // without moving.
                    entidadBalon.Fading = 1;
                    IncrementarEscalaEntidadBalon(gameTime);
                    
                    MoverAvatar(true, 0, targetPosition, gameTime, autoApuntado);

                    // Fires on the release edge of X or A, released now but not in the previous
                    // state, so holding the button keeps preparing; either button's release fires,
                    // whichever started the shot.
                    if ((currentGamePadState.Buttons.X == ButtonState.Released && lastGamePadState.Buttons.X != ButtonState.Released)
                        || (currentGamePadState.Buttons.A == ButtonState.Released && lastGamePadState.Buttons.A != ButtonState.Released))
                    {
                        entidadBalon.Fading = 0;
                        switch (tipoTiro)
                        {
                            case cTipoTiro.normal:
                                // Next(0, 100) gives 0..99, so values 0..94 (95%) pick variant a
                                // and 95..99 pick b.
                                if (dBase.random.Next(0, 100) < 95)
                                {
                                    tiroTipoA = true;
                                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.tirarBalon_1a, true, 2);
                                }
                                else
                                {
                                    tiroTipoA = false;
                                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.tirarBalon_1b, true, 2);
                                }
                                break;
                            case cTipoTiro.gancho:
                                manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.tirarBalon_2, true, 2);
                                break;
                            case cTipoTiro.camilla:
                                manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.tirarBalon_3, true, 2);
                                break;
                        }

                        // The flag skips the zombie trail on the first throwing frame only; the
                        // tirando case clears it.
                        noParticulasEsteFrame = true;
                        estado = cEstados.tirando;
                    }

                    // In zombie mode each frame of this state adds a trail particle at the ball's
                    // position.
                    if (zombie)
                        estelaCabezaZombie.AddParticle(entidadBalon.LocalWorld.Translation, Vector3.Zero);

                    break;

                case cEstados.tirando:
                    entidadBalon.Fading = 1;
                    IncrementarEscalaEntidadBalon(gameTime);
                    
                    MoverAvatar(true, 0,targetPosition, gameTime, autoApuntado);

                    // Waits for the blocking throw animation to end; only then is the ball hidden,
                    // its position stored and the throw reported.
                    if (!manejadorAnimaciones.AnimacionBloqueanteActivada)
                    {
                        entidadBalon.Fading = 0;
                        // LocalWorld here is still the previous frame's placement, since the ball
                        // is positioned further down this method.
                        posicionParaTirarElBalon = entidadBalon.LocalWorld.Translation;
                        balonLanzado = true;
                        switch (tipoTiro)
                        {
                            case cTipoTiro.normal:
                                if (tiroTipoA)
                                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.finalizarTiro_1a, true, 2);
                                else
                                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.finalizarTiro_1b, true, 2);
                                break;
                            case cTipoTiro.gancho:
                                manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.finalizarTiro_2, true, 2);
                                break;
                            case cTipoTiro.camilla:
                                manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.finalizarTiro_3, true, 2);
                                break;
                        }
                        
                        estado = cEstados.finalizarTiro;
                    }

                    if (noParticulasEsteFrame == false)
                    {
                        if (zombie)
                        {
                            estelaCabezaZombie.AddParticle(entidadBalon.LocalWorld.Translation, Vector3.Zero);
                        }
                    }
                    noParticulasEsteFrame = false;
                    break;

                case cEstados.finalizarTiro:
                    entidadBalon.Fading = 0;
                    // Shrinking the ball to 0.01 lets it grow back once the next state calls
                    // IncrementarEscalaEntidadBalon.
                    escalaEntidadBalon = 0.01f * Vector3.One;
                    MoverAvatar(true, 0,targetPosition, gameTime, autoApuntado);

                    // Returns to idle once the follow-through animation ends.
                    if (!manejadorAnimaciones.AnimacionBloqueanteActivada)
                    {
                        estado = cEstados.parado;
                    }

                    if (zombie)
                        estelaCabezaZombie.AddParticle(entidadBalon.LocalWorld.Translation, Vector3.Zero);
                    break;
            }

            // Silences footsteps when not playing, whatever the state.
            if (!jugando)
            {
                avatarCaminando.Stop();
                avatarCorriendo.Stop();
            }


            // Update the world matrix
            world.Forward = avatarForward;
            // Rebuilds an orthonormal basis from the new forward: right = forward x up, up = right
            // x forward, both normalized.
            world.Right = Vector3.Cross(world.Forward, Vector3.Up);
            world.Right = Vector3.Normalize(world.Right);
            world.Up = Vector3.Cross(world.Right, world.Forward);
            world.Up = Vector3.Normalize(world.Up);
            // Movement is applied after the facing, then the position is clamped to Z in [-22.5,
            // 22.5] and X in [-38, 47].
            Vector3 translation = world.Translation;
            translation += translate;
            // Limitamos la posición
            if (translation.Z < -22.5f) translation.Z = -22.5f;
            if (translation.Z > 22.5f) translation.Z = 22.5f;

            if (translation.X < -38) translation.X = -38;
            if (translation.X > 47) translation.X = 47;
            world.Translation = translation;

            // Helper placement needs a ready renderer; until then the helpers keep their previous
            // matrices.
            if (dBase.avatarRenderer != null)
                if (dBase.avatarRenderer.State == AvatarRendererState.Ready)
                {
                    // Marker scale is twice the power, so 1.5 gives 3; a power of 1 or less
                    // shrinks it to 0.001.
                    float mult = 2 * power;
                    if (power <= 1) mult = 0.001f;


                    poderTiro.LocalWorld = Matrix.CreateScale(mult) * world *
                        Matrix.CreateTranslation(new Vector3(0, 0.1f, 0));

                    // While charging, the marker's matrix is stored with the avatar's X and Z
                    // subtracted; otherwise the stored matrix is re-anchored at the current X and
                    // Z, so the last charge's size and facing follow the avatar.
                    if (acumulandoPoderPararTirar)
                        worldParaPoderDeTiroAnterior = this.poderTiro.LocalWorld
                            * Matrix.CreateTranslation(-(new Vector3(this.AvatarPosition.X, 0.0f, this.AvatarPosition.Z)));
                    else
                        poderTiroAnterior.LocalWorld = worldParaPoderDeTiroAnterior * Matrix.CreateTranslation(new Vector3(this.AvatarPosition.X, 0, this.AvatarPosition.Z));

                    // Arrow scaled by 16 and raised 0.05 units, oriented by the avatar's world.
                    flechaDireccion.LocalWorld = Matrix.CreateScale(0.8f * 20) * world * Matrix.CreateTranslation(new Vector3(0, 0.05f, 0));


                    offsetAvatar = Vector3.Zero;
                    rotacionAvatar = 0;
                    float escala = 5;
                    // On the stretcher the model is scaled 4 instead of 5, turned 90 degrees and
                    // shifted by a fixed offset.
                    if (encamillado)
                    {
                        offsetAvatar = new Vector3(-0.45f, 4.50f, -3.25f);
                        rotacionAvatar = MathHelper.PiOver2;
                        escala = 4;
                    }

                    // Scale, then local turn and offset, then the avatar's world, so the offset is
                    // measured in the avatar's own frame.
                    dBase.avatarRenderer.World =
                        Matrix.CreateScale(escala) *
                        Matrix.CreateRotationY(rotacionAvatar) *
                        Matrix.CreateTranslation(offsetAvatar) *
                        world;

                    // Run through bone transforms to get them correct in the
                    // right space.
                    BonesToWorldSpace(dBase.avatarRenderer,
                        manejadorAnimaciones.GetActualAnimationBoneTransforms(), bonesWorldSpace);

                    // Placed after the bone update so the ball follows this frame's pose; its size
                    // uses 0.8 times the growing scale.
                    entidadBalon.LocalWorld = Matrix.CreateScale(0.8f*escalaEntidadBalon.X) * GetWorldBalonRespectoAMano(encamillado);
                    // The stretcher follows the avatar's world directly and is only shown while
                    // encamillado, through the Fading set above.
                    entidadCamilla.LocalWorld = world;
                }

            // The locura difficulty hides the direction arrow and both power markers.
            if (dificultad != AvatarBasket.cDificultad.locura)
            {
                flechaDireccion.Fading = 1;

                poderTiro.Fading = 1;
                poderTiroAnterior.Fading = 1;
            }
            else
            {
                flechaDireccion.Fading = 0;

                poderTiro.Fading = 0;
                poderTiroAnterior.Fading = 0;
            }
        }

        /// <summary>
        /// Adds elapsed milliseconds and caps at 1, so from 0.01 any frame of 1 ms or more reaches
        /// 1; Y and Z copy X.
        /// </summary>
        private void IncrementarEscalaEntidadBalon(GameTime gameTime)
        {
            if (escalaEntidadBalon.X < 1)
                escalaEntidadBalon.X += (1.0f) * gameTime.ElapsedGameTime.Milliseconds;
            if (escalaEntidadBalon.X >= 1)
                escalaEntidadBalon.X = 1;
            escalaEntidadBalon.Y = escalaEntidadBalon.X;
            escalaEntidadBalon.Z = escalaEntidadBalon.X;
        }

        /// <summary>
        /// Converts bone transforms from bone-relative transforms to world space.
        /// </summary>
        private static void BonesToWorldSpace(AvatarRenderer renderer,
        IList<Matrix> boneTransformList, List<Matrix> boneToUpdate)
        {
            IList<Matrix> bindPoseList = renderer.BindPose;
            IList<Matrix> boneTransforms = boneTransformList;
            IList<int> parentBones = renderer.ParentBones;

            // Bones are processed in index order and a parent's entry is read from boneToUpdate,
            // so each parent index must be lower than its child's for the parent to be from this
            // pass.
            for (int i = 0; i < AvatarRenderer.BoneCount; ++i)
            {
                // Get the parent matrix.
                // If this bone has a parent bone, grab the parent matrix
                // from the list of matrices we've already set.
                Matrix parentMatrix = (parentBones[i] == -1) ?
                renderer.World : boneToUpdate[parentBones[i]];

                /*
                * Here's the math behind converting a bone into world space:
                * Start with the skinning matrix for the bone (boneTransform)
                * Remove the binding pose transformation to make the transformation
                * relative to the origin
                * Multiply by the world matrix for the bone (parentMatrix) to put it
                * into world space for the game
                */
                boneToUpdate[i] = boneTransforms[i] * bindPoseList[i] * parentMatrix;
            }
        }
        /// <summary>
        /// Lets dBase pick the current ball for normal or zombie mode, then copies its texture and
        /// model onto the ball entity.
        /// </summary>
        public void CambiarModeloBalonActual(bool zombie)
        {
            dBase.RecalcularIndiceTexturaBalon(zombie);
            this.entidadBalon.texture = dBase.TexturaBalonActual;
            this.entidadBalon.Model = dBase.ModeloBalonActual;
        }

        public void Update(GameTime gameTime, PlayerIndex indicePlayerActual, bool jugando, float power,
            bool hayQueCambiarDePosicion, Vector3 targetPosition, GamePadState currentGamePadState, 
            GamePadState lastGamePadState, cTextWriter textWriter, bool encamillado, bool acumulandoPoderPararTirar, 
            bool autoApuntado, bool zombie, AvatarBasket.cDificultad dificultad)
        {
            // Position before input, used to measure this frame's real displacement.
            Vector3 antes = AvatarPosition;
            HandleAvatarInput(gameTime, jugando, power, hayQueCambiarDePosicion, targetPosition, 
                currentGamePadState, lastGamePadState, textWriter, encamillado, acumulandoPoderPararTirar, autoApuntado, zombie, dificultad);
            // The camera runs after movement so it follows the new position and hands the renderer
            // a current view.
            HandleCameraInput(gameTime, targetPosition, currentGamePadState, lastGamePadState);

            manejadorAnimaciones.Update(gameTime);

            // direction changes only on real movement, so after stopping it keeps the last heading
            // for aiming.
            if (AvatarPosition != antes)
            {
                direction = AvatarPosition - antes;
                if (direction != Vector3.Zero) direction.Normalize();
            }

            // Pushes the scale to the entity after the state machine may have reset or grown it.
            entidadBalon.Scale = escalaEntidadBalon;
        }

        
        /// <summary>
        /// Must run before Draw each frame: it saves the renderer's unshadowed World, multiplies
        /// World by shadow for this pass, and leaves it that way for Draw to restore.
        /// </summary>
        public void GenerateShadow(Matrix View, Matrix Projection, Matrix shadow)
        {
            // Seteamos la rija a que tenga que tomar en cuenta las "sombras"
            if (dBase.avatarRenderer != null)
            {
                worldBeforeShadow = dBase.avatarRenderer.World;

                float angle = 90;
                Vector3 previAmbientLightColor = dBase.avatarRenderer.AmbientLightColor;
                Vector3 previLightDirection = dBase.avatarRenderer.LightDirection;

                // A strongly negative ambient colour darkens the avatar so this pass draws as a
                // shadow; the ambient colour and the light direction are restored afterwards.
                dBase.avatarRenderer.AmbientLightColor = -10 * Vector3.One;
                dBase.avatarRenderer.LightDirection =
                    Vector3.Normalize(Vector3.Right * 7.5f * (float)Math.Cos(angle) + Vector3.Forward * 15 * (float)Math.Sin(angle) + Vector3.Up * cAvatar.CameraMinDistance);
                dBase.avatarRenderer.World *= shadow;
                dBase.avatarRenderer.Draw(manejadorAnimaciones.CurrentBoneTransforms, manejadorAnimaciones.CustomExpression);

                // Lights are restored here, but World stays multiplied by shadow until Draw.
                dBase.avatarRenderer.AmbientLightColor = previAmbientLightColor;
                dBase.avatarRenderer.LightDirection = previLightDirection;
            }

            // Ball and stretcher cast their own shadows with this object's camera matrices.
            entidadBalon.GenerateShadow(view, projection, shadow);
            entidadCamilla.GenerateShadow(view, projection, shadow);
        }

        public void Draw(SpriteBatch spritebatch)
        {
            // Draw the avatar.
            if (dBase.avatarRenderer != null)
            {
                // Restores the World saved by GenerateShadow before drawing the lit avatar;
                // without a GenerateShadow call this frame the saved matrix would be stale.
                dBase.avatarRenderer.World = worldBeforeShadow;
                dBase.avatarRenderer.Draw(manejadorAnimaciones.CurrentBoneTransforms, manejadorAnimaciones.CustomExpression);
            }
        }

        /// <summary>
        /// Brings an angle into [-pi, pi] by whole turns: 4 radians becomes 4 - 2pi, about -2.28.
        /// </summary>
        float WrapAngle(float radians)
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

        /// <summary>
        /// Turn an object to face a target direction.
        /// </summary>
        /// <param name="position">The position of the object</param>
        /// <param name="faceThis">The target to face</param>
        /// <param name="currentAngle">The current angle the object is facing</param>
        /// <param name="turnSpeed">The speed to turn</param>
        /// <returns>The angle the object should turn to face the target</returns>
        public float TurnToFace(Vector2 position, Vector2 faceThis, float currentAngle, float turnSpeed)
        {
            // consider this diagram:
            //         C 
            //        /|
            //      /  |
            //    /    | y
            //  / o    |
            // S--------
            //     x
            // 
            // where S is the position of the spider, C is the position of the
            // cat, and 'o' is the angle that the spider should face in order to
            // look at the cat. we need to know what 'o' is. using trig, we know
            // that tan(theta) = opposite / adjacent = y / x
            // if we take the arctan of y/x, we can get the angle.

            // to get 'y' we just take the difference in y values between the two
            // objects. 'x' is the difference in x values.
            float x = faceThis.X - position.X;
            // Example: position (0,0), target (0,1), current angle 0 and turnSpeed 0.1 give a
            // desired angle of pi/2, a difference clamped to 0.1, and a result of 0.1.
            float y = faceThis.Y - position.Y;

            // we'll use the Atan2 function. Atan will calculates the arc tangent
            // of y / x for us.
            float desiredAngle = (float)Math.Atan2(y, x);

            // so now we know where we WANT to be facing, and where we ARE facing...
            // if we weren't constrained by turnSpeed, this would be easy: we'd just
            // return desiredAngle.
            // instead, we have to calculate how much we WANT to turn, and then make
            // sure that's not more than turnSpeed.

            // first, figure out how much we want to turn, using WrapAngle to get our
            // result from -Pi to Pi ( -180 degrees to 180 degrees )
            float difference = WrapAngle(desiredAngle - currentAngle);

            // clamp that between -turnSpeed and turnSpeed.
            difference = MathHelper.Clamp(difference, -turnSpeed, turnSpeed);
            
            // so, the closest we can get to our target is currentAngle + difference.
            // return that, using WrapAngle again.
            return WrapAngle(currentAngle + difference);
        }
    }
}
