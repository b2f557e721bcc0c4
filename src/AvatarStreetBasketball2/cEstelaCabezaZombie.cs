/*
 * Configures the blood-textured trail that cBalon emits behind a moving zombie-head ball. The
 * class only overrides InitializeSettings on ParticleSystem3D: at most 40 white particles, each
 * lasting half a second, with random spin.
 */
namespace AvatarStreetBasketball2
{
    #region Using Statements
    using Microsoft.Xna.Framework;
using System.Collections.Generic;
    #endregion

    class cEstelaCabezaZombie : ParticleSystem3D
    {
        public cEstelaCabezaZombie(cBase dBase, List<ParticleSystem3D> listaParticulas) : base(dBase, listaParticulas) { }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "Particulas/sangreZombie";
            settings.MaxParticles = 40;

            settings.MinColor = Color.White;
            settings.MaxColor = Color.White;
            
            settings.Duration = System.TimeSpan.FromSeconds(0.5);

            // Particles start with no velocity of their own, so apart from the gravity and
            // end-velocity settings they stay where they were emitted.
            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 0;
            settings.MinVerticalVelocity = 0;
            settings.MaxVerticalVelocity = 0;
            settings.Gravity = new Vector3(0, -10, 0);
            settings.EndVelocity = 10;

            settings.MinRotateSpeed = -4;
            settings.MaxRotateSpeed = 4;

            settings.MinStartSize = 4;
            settings.MaxStartSize = 1;

            settings.MinEndSize = 4;
            settings.MaxEndSize = 1;
        }

    }
}
