/*
 * Sets up a smoke particle effect by filling in the settings hook of ParticleSystem3D, while the
 * constructor hands its arguments straight to the base class. Particles start small and slow, then
 * grow and drift under a sideways gravity.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarStreetBasketball2
{
    /// <summary>
    /// Custom particle system for creating a smoke effect.
    /// </summary>
    public class SmokePlume : ParticleSystem3D
    {
        public SmokePlume(cBase dBase, List<ParticleSystem3D> listaParticulas)
            : base(dBase, listaParticulas)
        { }


        /// <summary>
        /// Sets the particle system settings optimized for smoke
        /// </summary>
        /// <param name="settings">Settings object</param>
        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "Particulas/smoke";
            settings.MaxParticles = 600;
            settings.Duration = TimeSpan.FromSeconds(10);
            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 15;
            settings.MinVerticalVelocity = 10;
            settings.MaxVerticalVelocity = 20;
            // The X pull is four times the Y pull, so the plume leans toward negative X more than
            // it sinks.
            settings.Gravity = new Microsoft.Xna.Framework.Vector3(-20, -5, 0);
            settings.EndVelocity = 0.75f;
            settings.MinRotateSpeed = -1;
            settings.MaxRotateSpeed = 1;
            settings.MinStartSize = 4;
            settings.MaxStartSize = 7;
            // End sizes of 35 to 140 against start sizes of 4 to 7 let each puff grow roughly
            // five- to twentyfold over its life.
            settings.MinEndSize = 35;
            settings.MaxEndSize = 140;
        }
    }
}
