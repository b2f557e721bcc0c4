/*
 * Runs whole games through Partida, stepping them a frame at a time under the virtual pad, and
 * checks what surrounds play by reading the game's private fields by name. It compares the global,
 * game, mode, difficulty and scene states by their enum names, and also reads overlay Fading
 * values, text writers and the score arrays. Each test opens its own Partida in a using block, so
 * its Dispose detaches the pad and resets the sound and GL state before the next game starts. Two
 * tests open a second Partida on the first one's data folder to check what was saved. A button or
 * axis set straight on VirtualGamePad stays set across frames until the test sets it back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace AvatarStreetBasketball2.Tests
{
	/// <summary>
	/// What surrounds play: boot, scores at start, menu, trial, help, ranking, the pad unplugged and the
	/// exit row. Each runs the game from its start with the virtual pad pressing.
	/// </summary>
	public class BootAndMenuTests
	{
		/// <summary>
		/// Reads the Fading of a private game object by field name through Partida's reflection;
		/// the tests treat any value above zero as showing.
		/// </summary>
		private static float Fading(Partida p, string campo)
		{
			return Partida.Leer<float>(p[campo], "Fading");
		}

		[Fact]
		public void BootGoesThroughLogoLoadingAndIntroToPressStartWhosePadBecomesThePlayer()
		{
			using (Partida p = new Partida())
			{
				Assert.Equal("pasandoACargar", p.Estado("estadosGlobales"));
				// The loading text is sampled every frame, but an entry is added only when the
				// text changes, so the list records the order of the steps whatever number of
				// frames each one takes.
				cTextWriter carga = p.Get<cTextWriter>("manejadorDeTextoEstadosCarga");
				List<string> textos = new List<string> { carga.Texto };
				while (p.Estado("estadosGlobales") != "video")
				{
					p.Frames(1);
					if (textos.Last() != carga.Texto)
						textos.Add(carga.Texto);
				}
				Assert.Equal(new[] { "LOADING... SCENE", "LOADING... MUSIC", "LOADING... HUD", "LOADING... AVATARS", "LOADING FINISHED" }, textos);

				// The intro can't be skipped in its first 2 s.
				p.Segundos(1.5f);
				// 90 frames, then Pulsar's 3 held frames, is about 1.55 s into the video, so A is
				// ignored; the next 4 + 30 frames bring it to about 2.07 s, so the second press
				// skips.
				p.Pulsar(Buttons.A);
				Assert.Equal("video", p.Estado("estadosGlobales"));
				p.Segundos(0.5f);
				p.Pulsar(Buttons.A);
				Assert.Equal("pidiendoPressStart", p.Estado("estadosGlobales"));

				// "Press start" blinks every 0.4 s.
				HashSet<float> vistos = new HashSet<float>();
				// 60 frames is one second, more than two blink periods, so both states must show
				// up; a set of exactly {0, 1} means Fading jumps and is never seen between the
				// two.
				for (int ii = 0; ii < 60; ii++)
				{
					p.Frames(1);
					vistos.Add(Fading(p, "fondoPressStart"));
				}
				Assert.Equal(new HashSet<float> { 0, 1 }, vistos);

				Assert.False(p.Base.StartApretado);
				// The Start press is what sets StartApretado, and the test expects the pad that
				// pressed it to become PlayerIndex.One.
				p.Pulsar(Buttons.Start);
				Assert.True(p.Base.StartApretado);
				Assert.Equal(PlayerIndex.One, p.Base.IndiceJugadorActivo);
				Assert.NotEqual("pidiendoPressStart", p.Estado("estadosGlobales"));
			}
		}

		[Fact]
		public void ScoresFileIsMadeOnTheFirstRunAndReadAtTheNext()
		{
			string carpeta;
			using (Partida p = new Partida())
			{
				p.HastaElMenu();
				carpeta = p.carpetaDatos;
				// On a first run the file holds 31 four-byte ints, all zero: 30 scores, then a
				// flag.
				byte[] fichero = File.ReadAllBytes(p.FicheroDePuntuaciones);
				Assert.Equal(31 * 4, fichero.Length);
				Assert.All(fichero, b => Assert.Equal(0, b));
				Assert.False(p.Base.NoSaves);

				// Master on normal (3, 2), and the axes flag after the 30 scores.
				BitConverter.GetBytes(77).CopyTo(fichero, (3 * 5 + 2) * 4);
				// The offsets are index * 4 in a row-major table of 5 columns a row: (3, 2) is int
				// 17 at byte 68, and the flag is int 30 at byte 120.
				BitConverter.GetBytes(1).CopyTo(fichero, 30 * 4);
				File.WriteAllBytes(p.FicheroDePuntuaciones, fichero);
			}
			// The second game is pointed at the same folder, since the constructor sets
			// XDG_DATA_HOME to the folder it is given.
			using (Partida p = new Partida(carpeta))
			{
				// Right after construction the table is still zero: the file is read on the way to
				// the menu, not when the game is made.
				Assert.Equal(0, p.Get<int[,]>("highScoreGlobal")[3, 2]);
				p.HastaElMenu();
				Assert.Equal(77, p.Get<int[,]>("highScoreGlobal")[3, 2]);
				// The flag int of 1 written above comes back as inverted axes.
				Assert.True(p.Base.EjesInvertidos);
			}
		}

		[Fact]
		public void AGuestGetsTheNoSavesNoticeAndNoFile()
		{
			using (Partida p = new Partida())
			{
				// Set after the constructor, which signs the profile in, and before the boot
				// sequence, which is when the game checks for saves.
				Gamer.LocalProfileSignedIn = false;
				p.HastaElMenu();
				Assert.True(p.Base.NoSaves);
				Assert.False(File.Exists(p.FicheroDePuntuaciones));
			}
		}

		[Fact]
		public void MenuWrapsModesDifficultiesAndScenesAndLocksModesOfTheFullGameInTheTrial()
		{
			using (Partida p = new Partida())
			{
				p.HastaElMenu();
				Assert.Equal("freeStyle", p.Estado("tipoPartida"));
				// The mode rows wrap: up from freeStyle lands on exit, and two steps down from
				// exit pass freeStyle and reach twoMinutes.
				p.Menu(Buttons.DPadUp);
				Assert.Equal("exit", p.Estado("tipoPartida"));
				p.Menu(Buttons.DPadDown);
				p.Menu(Buttons.DPadDown);
				Assert.Equal("twoMinutes", p.Estado("tipoPartida"));

				Assert.Equal("facil", p.Estado("dificultad"));
				// From facil, the right shoulder steps up to normal; three left shoulders go
				// normal, facil, muyFacil and then wrap to locura, and D-pad right wraps locura
				// back round to muyFacil.
				p.Menu(Buttons.RightShoulder);
				Assert.Equal("normal", p.Estado("dificultad"));
				p.Menu(Buttons.LeftShoulder);
				p.Menu(Buttons.LeftShoulder);
				p.Menu(Buttons.LeftShoulder);
				Assert.Equal("locura", p.Estado("dificultad"));
				p.Menu(Buttons.DPadRight);
				Assert.Equal("muyFacil", p.Estado("dificultad"));
				// The difficulty picture follows the choice: muyFacil shows texture 0.
				Assert.Same(p.Get<List<Texture2D>>("listaTexturasDificultad")[0], p.Get<cObject2D>("fondoDificultad").Texture);

				// The trial offers three scenes.
				List<string> escenas = new List<string>();
				for (int ii = 0; ii < 3; ii++)
				{
					// Each right trigger pull steps one scene on, and in the trial the three
					// scenes come round in a loop.
					p.Menu(VirtualGamePad.Axis.RightTrigger);
					escenas.Add(p.Estado("escenarioActualActivado"));
				}
				Assert.Equal(new[] { "nieve", "ciudad", "playa" }, escenas);

				// Time attack is locked in the trial: the message shows and the menu stays.
				p.Menu(Buttons.Start);
				Assert.Equal("menu", p.Estado("estadosJuego"));
				Assert.True(Fading(p, "fondoLockedInDemo") > 0);

				// The full game offers six, the other way round with the left trigger.
				Guide.IsTrialMode = false;
				escenas.Clear();
				for (int ii = 0; ii < 6; ii++)
				{
					p.Menu(VirtualGamePad.Axis.LeftTrigger);
					escenas.Add(p.Estado("escenarioActualActivado"));
				}
				Assert.Equal(new[] { "japon", "hospital", "ciudad", "cementerio", "nieve", "playa" }, escenas);
				// With trial mode off, A on the twoMinutes row starts play straight away, with the
				// clock at 120 s.
				p.Menu(Buttons.A);
				Assert.Equal("jugando", p.Estado("estadosJuego"));
				Assert.Equal(120, p.Get<cTimer>("temporizadorPartida").ActualTime, 0);
			}
		}

		[Fact]
		public void TrialShowsThePurchaseOverlayAndXOpensTheMarketplaceOnlyForASignedInPlayer()
		{
			using (Partida p = new Partida())
			{
				p.HastaElMenu();
				Assert.True(Fading(p, "fondoPurchase") > 0);
				// A signed-in player's X leaves the guest notice hidden.
				p.Pulsar(Buttons.X);
				p.Segundos(0.5f);
				Assert.Equal(0, Fading(p, "fondoEresUnGuest"));

				Gamer.LocalProfileSignedIn = false;
				p.Pulsar(Buttons.X);
				p.Segundos(0.5f);
				Assert.True(Fading(p, "fondoEresUnGuest") > 0);

				// Leaving trial mode while the menu shows is picked up within a second, and the
				// purchase overlay fades away.
				Guide.IsTrialMode = false;
				p.Segundos(1);
				Assert.Equal(0, Fading(p, "fondoPurchase"));
			}
		}

		[Fact]
		public void HelpShowsAPagePerModeAndTheDPadTogglesTheAxesThere()
		{
			using (Partida p = new Partida())
			{
				p.HastaElMenu();
				List<Texture2D> paginas = p.Get<List<Texture2D>>("listaTexturasAyuda");
				cObject2D ayuda = p.Get<cObject2D>("fondoAyuda");
				// The help screen shows only while Y is held, not on a press; 0.6 s is long enough
				// for it to fade in fully.
				VirtualGamePad.SetButton(Buttons.Y, true);
				p.Segundos(0.6f);
				Assert.Equal(1, ayuda.Fading);
				// In the menu the seventh page is shown; once in a game the page follows the
				// mode's row, so row 4 shows page 4 below.
				Assert.Same(paginas[6], ayuda.Texture);
				Assert.False(p.Base.EjesInvertidos);
				// With Y held, D-pad left toggles the axes, and the on-screen value is the bool
				// written as text.
				p.Pulsar(Buttons.DPadLeft);
				Assert.True(p.Base.EjesInvertidos);
				Assert.Equal("True", p.Get<cTextWriter>("textoEjesInvertidos").Texto);
				// Held, the help screen takes the menu's input: the difficulty stays.
				Assert.Equal("facil", p.Estado("dificultad"));
				VirtualGamePad.SetButton(Buttons.Y, false);
				p.Segundos(0.6f);
				Assert.Equal(0, ayuda.Fading);
				// Off the help screen, the D-pad changes the difficulty alone.
				p.Menu(Buttons.DPadRight);
				Assert.Equal("normal", p.Estado("dificultad"));
				Assert.True(p.Base.EjesInvertidos);

				// Jugar(4) goes down to row 4 and starts it with Start.
				p.Jugar(4);
				VirtualGamePad.SetButton(Buttons.Y, true);
				// Two frames are enough for the page to change, even before the fade-in has
				// finished.
				p.Frames(2);
				Assert.Same(paginas[4], ayuda.Texture);
				VirtualGamePad.SetButton(Buttons.Y, false);
			}
		}

		[Fact]
		public void RankingPagesThroughSixModesWithLocalAndGlobalScoresPerDifficulty()
		{
			using (Partida p = new Partida())
			{
				p.HastaElMenu();
				cTextWriter texto = p.Get<cTextWriter>("manejadorDeTextoHighscores");
				// B is held for the whole test, because the ranking shows only while it is down.
				VirtualGamePad.SetButton(Buttons.B, true);
				p.Segundos(0.5f);
				Assert.StartsWith("FREESTYLE", texto.Texto);
				// Counting pieces after Split, less one, gives the matches: five, one for each
				// difficulty, all zero in a fresh folder, and the last difficulty is named
				// Impossible.
				Assert.Equal(5, texto.Texto.Split("LOCAL: 0   |   GLOBAL: 0").Length - 1);
				Assert.Contains("Impossible", texto.Texto);

				List<string> paginas = new List<string>();
				// Six pushes right go through every page and wrap back to FREESTYLE, and one push
				// left steps back; each page is named by its text up to the first newline.
				foreach (float x in new[] { 1f, 1f, 1f, 1f, 1f, 1f, -1f })
				{
					p.Menu(VirtualGamePad.Axis.LeftThumbX, x);
					paginas.Add(texto.Texto.Substring(0, texto.Texto.IndexOf('\n')));
				}
				Assert.Equal(new[] { "TIME ATACK", "SURVIVOR", "MASTER", "OBSTACLES", "BULL'S EYE", "FREESTYLE", "BULL'S EYE" }, paginas);
				// Paging through the ranking leaves the chosen mode as it was.
				Assert.Equal("freeStyle", p.Estado("tipoPartida"));
				VirtualGamePad.SetButton(Buttons.B, false);
			}
		}

		[Fact]
		public void UnpluggingThePadWhilePlayingShowsTheInsertGamepadScreenUntilItIsBack()
		{
			using (Partida p = new Partida())
			{
				p.HastaElMenu();
				p.Jugar(0);
				p.Segundos(1);
				Assert.Equal(0, Fading(p, "fondoInsertGamepad"));
				// Within one second of the pad leaving, the overlay is fully shown, and within one
				// second of its return it is gone.
				VirtualGamePad.Detach();
				p.Segundos(1);
				Assert.Equal(1, Fading(p, "fondoInsertGamepad"));
				VirtualGamePad.Attach();
				p.Segundos(1);
				Assert.Equal(0, Fading(p, "fondoInsertGamepad"));
			}
		}

		[Fact]
		public void TheExitRowQuitsTheGameSavingOnTheWay()
		{
			using (Partida p = new Partida())
			{
				p.HastaElMenu();
				// The inverted axes, turned on at the help screen, are written only by the save on exit.
				VirtualGamePad.SetButton(Buttons.Y, true);
				p.Menu(Buttons.DPadRight);
				VirtualGamePad.SetButton(Buttons.Y, false);
				p.Segundos(0.6f);
				Assert.True(p.Base.EjesInvertidos);
				// Up from freeStyle is the exit row.
				p.Menu(Buttons.DPadUp);
				Assert.Equal("exit", p.Estado("tipoPartida"));

				// Game.Run, as Program.Main calls it, runs until the exit row has quit, then saves.
				VirtualGamePad.SetButton(Buttons.Start, true);
				// Start held on the exit row makes the game quit, so Run, which pumps its own
				// loop, returns instead of blocking the test.
				p.juego.Run();
				// After Run the flag int at byte 120 reads 1, written by the save on exit.
				Assert.Equal(1, BitConverter.ToInt32(File.ReadAllBytes(p.FicheroDePuntuaciones), 30 * 4));
			}
		}
	}
}
