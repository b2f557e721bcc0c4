/*
 * Unit tests for three HUD building blocks used outside a running game: the countdown cTimer, the
 * point-to-point cSpline and the Fading of cObject2D. Only the cObject2D test needs a
 * JuegoDePrueba run for one frame, for its device and content.
 */
using System;
using Microsoft.Xna.Framework;
using Xunit;

namespace AvatarStreetBasketball2.Tests
{
	public class HudTests
	{
		[Fact]
		public void TimerCountsDownBySecondsAndStopsAtZero()
		{
			cTimer timer = new cTimer();
			Assert.True(timer.GetZero());

			timer.ActualTime = 1;
			// The second GameTime argument is the elapsed time: 0.4 s taken from 1 leaves 0.6.
			timer.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(400)));
			Assert.Equal(0.6f, timer.ActualTime, 4);
			Assert.False(timer.GetZero());

			// Taking 1 s from 0.6 stops at 0 rather than going below it.
			timer.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1)));
			Assert.Equal(0, timer.ActualTime);
			Assert.True(timer.GetZero());
		}

		[Fact]
		public void SplineWaitsAtItsEndThenPassesThroughEachPointAndStopsAtTheLast()
		{
			Vector3[] puntos = { new Vector3(0, 0, 0), new Vector3(10, 5, 0), new Vector3(20, 0, 3), new Vector3(30, 0, 0) };
			cSpline spline = new cSpline(null);
			for (int ii = 0; ii < puntos.Length; ii++)
			{
				// The last point added is the one flagged as the end.
				spline.AddPoint(puntos[ii], ii == puntos.Length - 1);
			}
			// A path that was never restarted stays at its last point.
			Assert.True(spline.EndState);
			spline.UpdateUntilEnd(500);
			AssertNear(puntos[3], spline.GetActualPoint());

			spline.Restart();
			Assert.False(spline.EndState);
			AssertNear(puntos[0], spline.GetActualPoint());
			// The time is in milliseconds: 500 ms gets only partway to the second point and 1000
			// ms reaches it, so each segment here takes a second, and 5000 ms more runs past the
			// end and holds the last point.
			spline.UpdateUntilEnd(500);
			Assert.True(Vector3.Distance(puntos[0], spline.GetActualPoint()) > 1);
			spline.UpdateUntilEnd(500);
			AssertNear(puntos[1], spline.GetActualPoint());
			spline.UpdateUntilEnd(1000);
			AssertNear(puntos[2], spline.GetActualPoint());
			Assert.False(spline.EndState);
			spline.UpdateUntilEnd(5000);
			Assert.True(spline.EndState);
			AssertNear(puntos[3], spline.GetActualPoint());

			spline.Restart();
			spline.UpdateUntilEnd(700);
			// ForceEnd jumps from partway along the first segment straight to the last point.
			spline.ForceEnd();
			Assert.True(spline.EndState);
			Assert.Equal(new Vector2(30, 0), spline.GetActualPoint2D());
		}

		[Fact]
		public void Object2DFadingStaysWithinZeroAndMaxFadingInMillisecondSteps()
		{
			using (JuegoDePrueba juego = new JuegoDePrueba())
			{
				juego.RunOneFrame();
				cObject2D fondo = new cObject2D(new cBase(juego), "numero_0", new Vector2(512, -384), new Vector2(100, 100));
				Assert.Equal(1, fondo.Fading);

				// 300 ms takes 0.3 off, so a whole fade takes 1000 ms, and the value stops at 0
				// and at the maximum.
				fondo.DecrementarFading(300);
				Assert.Equal(0.7f, fondo.Fading, 4);
				fondo.DecrementarFading(2000);
				Assert.Equal(0, fondo.Fading);

				fondo.IncrementarFading(5000);
				Assert.Equal(1, fondo.Fading);
				// Lowering MaxFading pulls the current value down to it at once, and growth stops
				// there; put back to 1, another 100 ms takes 0.4 to 0.5.
				fondo.MaxFading = 0.4f;
				Assert.Equal(0.4f, fondo.Fading);
				fondo.IncrementarFading(100);
				Assert.Equal(0.4f, fondo.Fading);
				fondo.MaxFading = 1;
				fondo.IncrementarFading(100);
				Assert.Equal(0.5f, fondo.Fading, 4);
			}
		}

		private static void AssertNear(Vector3 expected, Vector3 actual)
		{
			Assert.True(Vector3.Distance(expected, actual) < 1e-3f, expected + " != " + actual);
		}
	}
}
