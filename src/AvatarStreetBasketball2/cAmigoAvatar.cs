using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using JigLibX.Physics;

namespace AvatarStreetBasketball2
{
    /// <summary>
    /// Clase que contiene la información del avatar de un amigo 
    /// </summary>
    public class cAmigoAvatar
    {
        /// <summary>
        /// A friend is either idling in a looping pose or playing a one-off celebration. Update
        /// switches between the two.
        /// </summary>
        enum cEstadoAmigo
        {
            parado,
            celebrando
        }
        
        Game game;
        Random random;
        AvatarDescription avatarDescription;
        AvatarRenderer avatarRenderer;
        AvatarAnimation actualAnimation;

        cEstadoAmigo estadoAmigo = cEstadoAmigo.parado;

        List<AvatarAnimation> listaAnimacionesCelebrando = new List<AvatarAnimation>();
        List<AvatarAnimation> listaAnimacionesParado = new List<AvatarAnimation>();


        Vector3 position = Vector3.Zero;

        //temporizador para que se ejecute la animación al menos 2 segundos
        cTimer temporizadorCelebrando;

        float scale = 1f;
        float lookAtAngleModel;

        //para la sombra
        Matrix worldBeforeShadow;

        // Zombi
        public Entity zombie;
        bool escenarioZombie = false;


        /// <summary>
        /// Constructor de la clase
        /// </summary>
        /// <param name="dBase"></param>
        /// <param name="random"></param>
        /// <param name="scene"></param>
        /// <param name="position"></param>
        /// <param name="scale"></param>
        /// <param name="index"></param>
        public cAmigoAvatar(cBase dBase, Random random, List<Entity> scene, Vector3 position, float scale, int index)
        {
            game = dBase.game;
            this.random = random;
            this.position = position;
            this.scale = scale;

            temporizadorCelebrando = new cTimer();

            avatarDescription = AvatarDescription.CreateRandom();
            avatarRenderer = new AvatarRenderer(avatarDescription);


            //animaciones de celebrando
            listaAnimacionesCelebrando.Add(new AvatarAnimation(AvatarAnimationPreset.Celebrate));
            listaAnimacionesCelebrando.Add(new AvatarAnimation(AvatarAnimationPreset.Clap));
            listaAnimacionesCelebrando.Add(new AvatarAnimation(AvatarAnimationPreset.MaleLaugh));
            listaAnimacionesCelebrando.Add(new AvatarAnimation(AvatarAnimationPreset.MaleSurprised));
            listaAnimacionesCelebrando.Add(new AvatarAnimation(AvatarAnimationPreset.FemaleLaugh));
            listaAnimacionesCelebrando.Add(new AvatarAnimation(AvatarAnimationPreset.FemaleShocked));
            listaAnimacionesCelebrando.Add(new AvatarAnimation(AvatarAnimationPreset.Wave));



            // animaciones de parado
            listaAnimacionesParado.Add(new AvatarAnimation(AvatarAnimationPreset.FemaleConfused));
            listaAnimacionesParado.Add(new AvatarAnimation(AvatarAnimationPreset.FemaleIdleLookAround));
            listaAnimacionesParado.Add(new AvatarAnimation(AvatarAnimationPreset.FemaleIdleShiftWeight));

            listaAnimacionesParado.Add(new AvatarAnimation(AvatarAnimationPreset.Stand0));
            listaAnimacionesParado.Add(new AvatarAnimation(AvatarAnimationPreset.Stand1));
            listaAnimacionesParado.Add(new AvatarAnimation(AvatarAnimationPreset.Stand2));
            listaAnimacionesParado.Add(new AvatarAnimation(AvatarAnimationPreset.Stand3));
            listaAnimacionesParado.Add(new AvatarAnimation(AvatarAnimationPreset.Stand4));
            listaAnimacionesParado.Add(new AvatarAnimation(AvatarAnimationPreset.Stand5));
            listaAnimacionesParado.Add(new AvatarAnimation(AvatarAnimationPreset.Stand6));
            listaAnimacionesParado.Add(new AvatarAnimation(AvatarAnimationPreset.Stand7));


            //Para que cada avatar tenga una propia animación aleatoria
            int animIndex = random.Next(0, listaAnimacionesParado.Count);
            actualAnimation = listaAnimacionesParado[animIndex];
            // Start the idle pose 0 to 3 seconds in, so friends that picked the same preset do not
            // move in step.
            actualAnimation.Update(new TimeSpan(0, 0, random.Next(0, 4)), true);

            // Ataque Zombi
            zombie = new Entity(dBase, scene, "zombie_a", cTipoRender.skinned, "zombie1");
            if (index == 0)
                zombie.Model = dBase.game.Content.Load<Model>(@"Mallas/zombie_a");
            else if (index == 1)
                zombie.Model = dBase.game.Content.Load<Model>(@"Mallas/zombie_b");
            else
                zombie.Model = dBase.game.Content.Load<Model>(@"Mallas/zombie_c");

            // LocalWorld is set by hand every Update from the avatar's world matrix, so the entity
            // must not compute its own.
            zombie.AutoLocalWorld = false;
            // Zero keeps the zombie hidden. Draw shows the zombie only once Fading reaches 1,
            // which Update sets during the zombie stage.
            zombie.Fading = 0f;
            zombie.AddAnimationToDictionary("andando");
            zombie.AddAnimationToDictionary("atacandoA");
            zombie.PasarAAnimacion("andando");
        }

        /// <summary>
        /// Propiedad que modifica la posición del amigo
        /// </summary>
        /// <param name="value"></param>
        public Vector3 Position
        {
            set { position = value; }
        }

        /// <summary>
        /// Genera la sombra de un avatar de forma similar a como se hace en la clase AvatarRenderer (libreria de Microsoft)
        /// </summary>
        /// <param name="shadow"></param>
        public void GenerateShadow(Matrix shadow)
        {
            // si el render del avatar está ready
            if (avatarRenderer != null && avatarRenderer.State == AvatarRendererState.Ready)
                if (!escenarioZombie)
                {
                    // Save the world matrix before the shadow projection is multiplied into it.
                    // Draw puts it back, so call order per frame is Update, then GenerateShadow,
                    // then Draw.
                    worldBeforeShadow = avatarRenderer.World;


                    float rotacionSombra = 90f;

                    // Ambiente, iluminación ...
                    Vector3 oldAmbientLightColor = avatarRenderer.AmbientLightColor;
                    Vector3 oldLightDirection = avatarRenderer.LightDirection;
                    // A strongly negative ambient term darkens the whole figure so the flattened
                    // draw reads as a shadow.
                    avatarRenderer.AmbientLightColor = -10 * Vector3.One;
                    avatarRenderer.LightDirection = Vector3.Normalize(
                                    Vector3.Right * 7.5f * (float)Math.Cos(rotacionSombra) +
                                    Vector3.Forward * 15 * (float)Math.Sin(rotacionSombra) +
                                    Vector3.Up * 10);

                    // Aplica la matriz resultado que genera la sombra
                    avatarRenderer.World *= shadow;

                    // Genera la sombra del avatar en base a la matriz aplicada
                    avatarRenderer.Draw(actualAnimation.BoneTransforms, actualAnimation.Expression);

                    // Restaura el estado de iluminación y ambiente
                    avatarRenderer.AmbientLightColor = oldAmbientLightColor;
                    avatarRenderer.LightDirection = oldLightDirection;
                }
        }

        /// <summary>
        /// Establece que el amigo vuelva a celebrar a no ser que el motivo de un cambio de estado que no es necesario cambiar
        /// </summary>
        /// <param name="resetTimer"></param>
        public void ActivarCelebracion(bool resetTimer)
        {
            // solo si el estado del amigo es parado puede empezar a celebrar
            if (estadoAmigo == cEstadoAmigo.parado)
            {
                // A celebration starts only from the idle state, so calls made while already
                // celebrating never restart the animation.
                estadoAmigo = cEstadoAmigo.celebrando;

                if (resetTimer == true)
                {
                    // dúración de la celebración de 2s
                    temporizadorCelebrando.ActualTime = 2.0f;
                }
                
                int animationIndex = random.Next(0, listaAnimacionesCelebrando.Count);
                actualAnimation = listaAnimacionesCelebrando[animationIndex];
                // Rewind so the end-of-animation check in Update applies to this play from its
                // start.
                actualAnimation.CurrentPosition = TimeSpan.Zero;
            }
        }

        /// <summary>
        /// Establece el amigo vuelva a estar parado en una postura aleatoria
        /// </summary>
        public void ActivarParado()
        {
            int animationIndex = random.Next(0, listaAnimacionesParado.Count);
            actualAnimation = listaAnimacionesParado[animationIndex];
            estadoAmigo = cEstadoAmigo.parado;
        }

        /// <summary>
        /// Drives the state machine, turns the friend toward the player and places the zombie.
        /// escenarioZombieActivado switches the zombie stage on or off for this frame.
        /// </summary>
        public void Update(GameTime gameTime, cAvatar avatar, Vector3 posicionBalon, bool escenarioZombieActivado)
        {
            escenarioZombie = escenarioZombieActivado;

            switch (estadoAmigo)
            {
                case cEstadoAmigo.parado:
                    if (avatarRenderer.State == AvatarRendererState.Ready)
                        if (!escenarioZombie) actualAnimation.Update(gameTime.ElapsedGameTime, true);
                    break;
                case cEstadoAmigo.celebrando:
                    if (avatarRenderer.State == AvatarRendererState.Ready)
                        if (!escenarioZombie) actualAnimation.Update(gameTime.ElapsedGameTime, false);

                    // Go back to idle only when the 2 second timer is spent and the celebration
                    // has finished playing. This gives at least 2 seconds and never cuts a move
                    // short.
                    if (temporizadorCelebrando.GetZero())
                    {
                        // Si la celebración ha terminado establece el estado de nuevo en parado
                        if (actualAnimation.CurrentPosition >= actualAnimation.Length)
                            ActivarParado();
                    }
                    else
                        ActivarCelebracion(false);

                    // The timer is advanced after the check, so expiry is seen on the next frame.
                    temporizadorCelebrando.Update(gameTime);
                    break;
            }


            // Hace que los amigos miren a donde está el usuario principal
            Vector3 directorMirada = avatar.AvatarPosition - position;
            Vector3.Normalize(directorMirada);
            Vector2 from = new Vector2(position.X, position.Z);
            // When the player stands exactly on the friend, the direction is zero; skip turning
            // and keep the last angle.
            if (directorMirada != Vector3.Zero)
            {
                // Only the direction of the target point matters to Atan2, so the factor 100 does
                // not change the angle.
                Vector2 to = from + 100 * (new Vector2(directorMirada.X, directorMirada.Z));
                // A turn speed of 100 exceeds Pi, so the clamp never limits the turn and the
                // friend faces the player at once. PiOver2 offsets the X/Z heading to the model's
                // forward axis.
                lookAtAngleModel = MathHelper.PiOver2 + TurnToFace(
                                                                    from,
                                                                    to,
                                                                    lookAtAngleModel,
                                                                    100);
            }

            // Rotate, then scale, then translate: the avatar turns about its own origin before
            // being placed.
            avatarRenderer.World = Matrix.CreateFromAxisAngle(Vector3.Up, -lookAtAngleModel) *
                                    Matrix.CreateScale(scale) *
                                    Matrix.CreateTranslation(position);
            avatarRenderer.View = avatar.CameraView;
            avatarRenderer.Projection = avatar.CameraProjection;

            // Animación Zombi
            if (escenarioZombie)
            {
                // Choose the next zombie clip only when the current one ends. About 15 in 100
                // picks are the attack.
                if (zombie.AnimationEnded())
                    if (random.Next(0, 100) < 15)
                        zombie.PasarAAnimacion("atacandoA");
                    else
                        zombie.PasarAAnimacion("andando");

                // The zombie mesh is shrunk to 0.02, turned 180 degrees and lowered 0.4 units. It
                // is then placed in the avatar's world, so it follows the avatar's position and
                // facing.
                zombie.LocalWorld = Matrix.CreateScale(0.02f) *
                                     Matrix.CreateRotationY(MathHelper.Pi) *
                                     Matrix.CreateTranslation(-0.4f * Vector3.Up) *
                                     avatarRenderer.World;
                zombie.Fading = 1f;
                zombie.UpdateAnimation(gameTime);
            }
            else
                zombie.Fading = 0f;
        }

        /// <summary>
        /// Draw de la clase
        /// </summary>
        /// <param name="gameTime"></param>
        /// <param name="spritebatch"></param>
        /// <param name="avatar"></param>
        public void Draw(GameTime gameTime, SpriteBatch spritebatch, cAvatar avatar)
        {
            // Fading is 1 only during the zombie stage, so the zombie replaces the avatar rather
            // than drawing beside it.
            if (zombie.Fading >= 1.0f)
                zombie.Draw(gameTime, avatar.CameraView, avatar.CameraProjection);
            else
            {
                // Undo the shadow projection left in World by GenerateShadow.
                avatarRenderer.World = worldBeforeShadow;
                avatarRenderer.Draw(actualAnimation.BoneTransforms, actualAnimation.Expression);
            }
        }

        /// <summary>
        /// Brings an angle into the range -Pi to Pi. For example, 4 becomes 4 - 2Pi, about -2.28.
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

        /// <summary>
        /// Método que hace que el amigo mire hasta cierto punto del mapa
        /// </summary>
        /// <param name="position"></param>
        /// <param name="faceThis"></param>
        /// <param name="currentAngle"></param>
        /// <param name="turnSpeed"></param>
        /// <returns></returns>
        public float TurnToFace(Vector2 position, Vector2 faceThis, float currentAngle, float turnSpeed)
        {
            // consider this triangle:
            //
            //      turnToFaceVector
            //              ^     . 
            //              |  .   
            //              |.     
            //    position  --> faceThis
            //                  
            //
            // this expression finds the angle between the facing vector and the vector
            // pointing at the point we want to face
            float x = faceThis.X - position.X;
            float y = faceThis.Y - position.Y;
            float desiredAngle = (float)Math.Atan2(y, x);
            // Wrapping the difference makes the turn go the short way. For example, desired 3 and
            // current -3 give 6, which wraps to about -0.28.
            float difference = WrapAngle(desiredAngle - currentAngle);

            difference = MathHelper.Clamp(difference, -turnSpeed, turnSpeed);

            // Wrap again so the stored angle stays in -Pi to Pi across frames.
            return WrapAngle(currentAngle + difference);
        }

    }
}
