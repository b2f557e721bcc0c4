/*
 * Steps the avatar animation manager frame by frame in a test game and checks when a clip blocks:
 * a looping walk never does, and a throw at speed 2 blocks until its clip ends, even when
 * activated again every frame.
 */
using Microsoft.Xna.Framework;
using Xunit;
using Accion = AvatarStreetBasketball2.cManejadorAnimacionesAvatar.cAnimationAction;

namespace AvatarStreetBasketball2.Tests
{
	public class AvatarTests
	{
		/// <summary>
		/// Each Update advances 100 ms of game time.
		/// </summary>
		private static readonly GameTime frame = new GameTime(System.TimeSpan.Zero, System.TimeSpan.FromMilliseconds(100));

		[Fact]
		public void BlockingClipHoldsUntilItEndsAndTheSameActionKeepsRunning()
		{
			using (JuegoDePrueba juego = new JuegoDePrueba())
			{
				juego.RunOneFrame();
				cManejadorAnimacionesAvatar manejador = new cManejadorAnimacionesAvatar(juego, new System.Random());

				// A looping clip never blocks, however long it runs.
				manejador.Activate(Accion.caminando, false, 1);
				for (int ii = 0; ii < 30; ii++)
					manejador.Update(frame);
				Assert.False(manejador.AnimacionBloqueanteActivada);

				// The placeholder clips last 1 s; played at speed 2 the throw ends after 0.5 s.
				manejador.Activate(Accion.tirarBalon_1a, true, 2);
				// Four frames at 100 ms and speed 2 play 0.8 s of the throw, so it still blocks.
				// The fifth frame reaches 1 s and ends it, which shows that activating the same
				// action again does not restart it.
				for (int ii = 0; ii < 4; ii++)
				{
					manejador.Update(frame);
					manejador.Activate(Accion.tirarBalon_1a, true, 2);
				}
				Assert.True(manejador.AnimacionBloqueanteActivada);
				manejador.Update(frame);
				Assert.False(manejador.AnimacionBloqueanteActivada);
				Assert.Equal(71, manejador.GetActualAnimationBoneTransforms().Count);

				// A different blocking action blocks as soon as it is activated, before any
				// Update.
				manejador.Activate(Accion.finalizarTiro_1a, true, 2);
				Assert.True(manejador.AnimacionBloqueanteActivada);
			}
		}
	}
}
