/*
 * Models one thrown ball. A JigLibX sphere body drives a drawn Entity, with fire or zombie trail
 * particles, a bounce sound and, on some throws, a random avatar riding the ball. Tirar sets up
 * each throw: it takes the ball's look from cBase, rolls whether an avatar rides along and sets
 * the physics pose and velocity. Update runs each frame: it copies the physics pose to the entity,
 * emits trails, plays the bounce sound, pushes the ball when the player's avatar is near and
 * places the riding avatar. GenerateShadow saves the avatar's world matrix and then leaves it
 * shadow-projected, and DrawAvatar restores the saved matrix, so GenerateShadow must run first in
 * each frame.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using AvatarStreetBasketball2;
using JigLibX.Collision;
using JigLibX.Math;
using JigLibX.Physics;

public class cBalon
{
    /// <summary>
    /// Fading at or below this value marks a ball that carries an avatar. Tirar sets it, and
    /// GenerateShadow and DrawAvatar check it.
    /// </summary>
    private const float minimoFadeBalon = 0;

    private cBase dBase;
    private Random random;

    private JigLibX.SphereObject modeloFisico; // JIGLIBX
    private AvatarStreetBasketball2.Entity entidadBalon;

    private Vector3 basePosition;

    private float direccionAnteriorBalon = 0;

    private cSound sonidoBalonRebotando;

    private cEstelaBalon estelaBalon;
    private cEstelaCabezaZombie estelaCabezaZombie;

    // per pintar la ombra de l'avatar
    private Matrix worldBeforeShadow;

    private AvatarRenderer avatarRenderer = null;
    private AvatarDescription avatarDescription = null;
    private cManejadorAnimacionesAvatar manejadorAnimaciones = null;
    /// <summary>
    /// Rolled on each throw in Tirar. When true, the ball is drawn see-through and the avatar is
    /// drawn riding it.
    /// </summary>
    private bool lanzamosAvatares;

    private cTimer temporizadorEntreRebotes;

    public cBalon(cBase dBase, List<AvatarStreetBasketball2.Entity> scene, List<ParticleSystem3D> listaParticulas, SoundManager soundManager,
        int index, Random random)
    {
        this.dBase = dBase;
        this.random = random;

        // Each ball's physics body starts at its own distant point; for example, index 2 gives
        // (120000, −10000, 100000).
        basePosition = new Vector3(100000 + 10000 * index, -10000f, 100000f);
        this.entidadBalon = new Entity(this.dBase, scene, "balon", cTipoRender.normal, "pelota");
        this.entidadBalon.LightEnabled = true;
        // The drawn entity is parked far below the scene until the first Update copies the physics
        // pose into LocalWorld. AutoLocalWorld is off, so this class sets LocalWorld itself.
        this.entidadBalon.LocalWorld = Matrix.CreateTranslation(999999 * Vector3.Down);
        entidadBalon.AutoLocalWorld = false;

        modeloFisico = new JigLibX.SphereObject(dBase.game, dBase.game.Content.Load<Model>("Mallas/balon"), 0.6f,
            Matrix.Identity, basePosition); // JIGLIBX

        modeloFisico.Visible = false; // cas case Preview
        modeloFisico.PhysicsSkin.Name = "balon";

        sonidoBalonRebotando = new cSound(dBase, "balonRebotando", true);

        estelaBalon = new cEstelaBalon(this.dBase, listaParticulas);

        estelaCabezaZombie = new cEstelaCabezaZombie(this.dBase, listaParticulas);

        // One random avatar is made per ball. Its renderer loads in the background, so every use
        // below first checks for the Ready state.
        avatarDescription = AvatarDescription.CreateRandom();
        avatarRenderer = new AvatarRenderer(avatarDescription);
        manejadorAnimaciones = new cManejadorAnimacionesAvatar(dBase.game, random);

        temporizadorEntreRebotes = new cTimer();
    }

    public string SkinName
    {
        get
        {
            return modeloFisico.PhysicsSkin.Name;
        }
    }

    public void DrawPlanarShadows(Matrix view, Matrix projection, Matrix shadow)
    {
        entidadBalon.GenerateShadow(view, projection, shadow);
    }


    public void Tirar(cAvatar avatar, Matrix orientation, Vector3 position, Vector3 velocidadCuandoLanzamiento,
        bool zombie, bool encamillado, bool onFire)
    {
        this.onFire = onFire;
        // Only throws with encamillado set can carry an avatar, with a 10% chance each.
        if (encamillado)
        {
            if (random.Next(0, 100) < 10)
                lanzamosAvatares = true;
            else
                lanzamosAvatares = false;
        }
        else
            lanzamosAvatares = false;

        if (lanzamosAvatares)
        {
            // An avatar ride draws the ball with alpha test and no culling, and sets Fading to
            // minimoFadeBalon, which turns on the avatar drawing. Other throws draw the ball
            // normally at full opacity.
            entidadBalon.tipoRender = cTipoRender.alphaTestNoCulled;
            entidadBalon.Fading = minimoFadeBalon;
        }
        else
        {
            entidadBalon.tipoRender = cTipoRender.normal;
            entidadBalon.Fading = 1;
        }
        // Each throw takes whatever ball model and texture cBase currently holds.
        entidadBalon.texture = dBase.TexturaBalonActual;
        entidadBalon.Model = dBase.ModeloBalonActual;
        // Resetting the last vertical velocity to 0 means no bounce sound can play on the first
        // frame after the throw.
        this.direccionAnteriorBalon = 0;
        
        // JIGLIBX
        modeloFisico.PhysicsBody.Orientation = orientation;
        modeloFisico.PhysicsBody.Position = position;
        modeloFisico.PhysicsBody.Velocity = velocidadCuandoLanzamiento;
        // A hook shot raises the vertical speed by half, so Y = 10 becomes 15, while X and Z stay
        // the same.
        if (avatar.UltimoTiroGancho)
        {
            modeloFisico.PhysicsBody.Velocity +=
                0.5f * modeloFisico.PhysicsBody.Velocity.Y *
                Vector3.UnitY;
        }
    }

    public void Rebotar()
    {
        // Rebotar acts only while this timer reports zero, then sets it to 1. Update advances the
        // timer each frame.
        if (temporizadorEntreRebotes.GetZero())
        {
            // Negating only X mirrors the ball horizontally: (3, 5, −2) becomes (−3, 5, −2).
            temporizadorEntreRebotes.ActualTime = 1;
            // JIGLIBX
            this.modeloFisico.PhysicsBody.Velocity = this.modeloFisico.PhysicsBody.Velocity * new Vector3(-1, 1, 1);
        }
    }

    public Vector3 Position
    {
        // Meaningful only after Update has run; before that, it is the parking spot far below the
        // scene.
        get { return entidadBalon.LocalWorld.Translation; }
    }

    public void GenerateShadow(Matrix view, Matrix projection, Matrix shadow)
    {
        DrawPlanarShadows(view, projection, shadow);
        if ((avatarRenderer != null) && (avatarRenderer.State == AvatarRendererState.Ready))
        {
            if (entidadBalon.Fading <= minimoFadeBalon)
            {
                // Saves the world matrix that Update set, so that DrawAvatar can use it after this
                // method leaves the shadow-projected world in place.
                worldBeforeShadow = avatarRenderer.World;

                float an = 90;
                Vector3 oldAmbientLightColor = avatarRenderer.AmbientLightColor;
                Vector3 oldLightDirection = avatarRenderer.LightDirection;
                // Draws the flattened avatar with strongly negative ambient light and a fixed
                // light direction to darken it. The lighting is restored afterwards, but the world
                // matrix is not.
                avatarRenderer.AmbientLightColor = -10 * Vector3.One;

                avatarRenderer.LightDirection = Vector3.Normalize(Vector3.Right * 7.5f * (float)Math.Cos(an) +
                    Vector3.Forward * 15f * (float)Math.Sin(an) + Vector3.Up * 10f);

                avatarRenderer.World = avatarRenderer.World * shadow;
                avatarRenderer.Draw(manejadorAnimaciones.CurrentBoneTransforms, manejadorAnimaciones.CustomExpression);

                avatarRenderer.AmbientLightColor = oldAmbientLightColor;
                avatarRenderer.LightDirection = oldLightDirection;
            }
        }

    }

    private bool onFire;
    public void Update(GameTime gameTime, Vector3 avatarPosition, Vector3 avatarDirection, cAvatar avatar, bool zombie)
    {
        Vector3 impulso = Vector3.Zero;
        // Within 4 units of the avatar, the ball gets a horizontal push of 0.4 times the avatar's
        // facing direction. The push is added after the bounce check below.
        if (Vector3.Distance(avatarPosition, this.Position) < 4)
        {
            impulso = 0.4f * avatarDirection;
            impulso.Y = 0;
        }
        // The entity follows the physics body every frame and is drawn at twice the model's scale.
        this.entidadBalon.LocalWorld = Matrix.CreateScale(2) * modeloFisico.PhysicsBody.Orientation * Matrix.CreateTranslation(modeloFisico.PhysicsBody.Position);
        // Trails appear only while both the vertical speed and the total speed exceed 2. Fire
        // takes precedence over the zombie trail.
        if ((Math.Abs(modeloFisico.PhysicsBody.Velocity.Y) > 2))
        {
            if (modeloFisico.PhysicsBody.Velocity.Length() > 2)
            {
                if (onFire == true)
                    this.estelaBalon.AddParticle(modeloFisico.PhysicsBody.Position, Vector3.Zero);
                else if (zombie == true)
                    this.estelaCabezaZombie.AddParticle(modeloFisico.PhysicsBody.Position, Vector3.Zero);                    
            }
        }
        if (modeloFisico.PhysicsBody.Velocity.Y > 0)
        {
            Vector3 velocity = modeloFisico.PhysicsBody.Velocity;
            velocity.Y -= 100 * gameTime.ElapsedGameTime.Milliseconds;
        }

        // A bounce is a change from falling to rising, and the sound plays only if the new upward
        // speed exceeds 1. For example, −4 then 3 plays the sound, but −4 then 0.5 does not.
        if (modeloFisico.PhysicsBody.Velocity.Y > 0 && direccionAnteriorBalon < 0)
        {
            if (Math.Abs(modeloFisico.PhysicsBody.Velocity.Y) > 1)
            {
                this.sonidoBalonRebotando.RestartAndPlay();
            }
        }
        // Stored before the push is added, so the next frame compares against the physics result
        // alone.
        direccionAnteriorBalon = modeloFisico.PhysicsBody.Velocity.Y;
        modeloFisico.PhysicsBody.Velocity = modeloFisico.PhysicsBody.Velocity + impulso;

        if ((avatarRenderer != null) && (avatarRenderer.State == AvatarRendererState.Ready))
        {
            // Keeps the avatar in its ball animation and seen through the avatar's camera. It sits
            // half a model unit below the ball centre (one world unit after the scale of 2), so it
            // moves and spins with the ball.
            manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.bola, false, 2f);
            manejadorAnimaciones.Update(gameTime);

            avatarRenderer.World = Matrix.CreateScale(1f) * Matrix.CreateTranslation(-0.5f * Vector3.UnitY) * entidadBalon.LocalWorld;
            avatarRenderer.View = avatar.CameraView;
            avatarRenderer.Projection = avatar.CameraProjection;
        }
        // Advances the bounce timer that Rebotar checks.
        temporizadorEntreRebotes.Update(gameTime);
    }

    public void DrawAvatar()
    {
        if ((avatarRenderer != null) && (avatarRenderer.State == AvatarRendererState.Ready))
        {
            if (entidadBalon.Fading <= minimoFadeBalon)
            {
                // Restores the world matrix saved by GenerateShadow, which must therefore have run
                // earlier in the same frame.
                avatarRenderer.World = worldBeforeShadow;
                avatarRenderer.Draw(manejadorAnimaciones.CurrentBoneTransforms, manejadorAnimaciones.CustomExpression);
            }
        }

    }
}
