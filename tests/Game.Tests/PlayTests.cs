/*
 * Plays whole games through Partida and checks play by reading private fields of the game, the
 * avatar and the balls, including the velocity of a ball's physics body. The index passed to
 * Partida.Jugar picks the mode row: 0 free play, 1 time attack, 2 survivor, 3 master, 4 obstacles,
 * 5 bull's eye. Tests of modes locked in the trial turn trial mode off before the boot sequence.
 * Scoring tests rely on Partida.Encestar, which puts the throwing spot under the avatar before
 * each 40-frame throw, and they index the score tables as [mode row, difficulty], with easy as
 * column 1. The seeded random in Partida keeps the spots and targets the same from run to run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using JigLibX;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;
using Eje = VirtualGamePad.Axis;

namespace AvatarStreetBasketball2.Tests
{
	/// <summary>
	/// Play itself: free play, the throwing spot, the five other modes, pause and summary, the scenes
	/// and saving. Each runs the game from its start with the virtual pad pressing.
	/// </summary>
	public class PlayTests
	{
		/// <summary>
		/// Reads the Fading of a private game object by field name; above zero counts as showing.
		/// </summary>
		private static float Fading(Partida p, string campo)
		{
			return Partida.Leer<float>(p[campo], "Fading");
		}

		/// <summary>
		/// Reads the ball's private SphereObject and returns its body's velocity.
		/// </summary>
		private static Vector3 Velocidad(cBalon balon)
		{
			return Partida.Leer<SphereObject>(balon, "modeloFisico").PhysicsBody.Velocity;
		}

		[Fact]
		public void FreePlayWalksRunsTurnsTheCameraChargesAndThrowsNormalAndHook()
		{
			using (Partida p = new Partida())
			{
				p.HastaElMenu();
				p.Jugar(0);
				cAvatar avatar = p.Avatar;

				// A stick at 0.5 (0.34 past the dead zone) walks, a full one runs four times as fast.
				VirtualGamePad.SetAxis(Eje.LeftThumbY, 0.5f);
				p.Segundos(1);
				// The avatar's distance from where it started, at the origin, is taken as the
				// distance walked.
				float andado = avatar.AvatarPosition.Length();
				VirtualGamePad.SetAxis(Eje.LeftThumbY, 1);
				p.Segundos(0.5f);
				float corrido = avatar.AvatarPosition.Length() - andado;
				VirtualGamePad.SetAxis(Eje.LeftThumbY, 0);
				p.Frames(2);
				Assert.InRange(andado, 5, 8);
				// Four times the speed for half the time covers twice the distance, hence a ratio
				// near 2.
				Assert.InRange(corrido / andado, 1.5f, 2.5f);

				// The right stick turns the camera (45 degrees at most each way), the triggers zoom it.
				VirtualGamePad.SetAxis(Eje.RightThumbX, 1);
				VirtualGamePad.SetAxis(Eje.LeftTrigger, 1);
				p.Segundos(1);
				// One second of full right stick reaches the 45-degree limit; the left trigger
				// zooms out to 40 and the right one back in to 10.
				Assert.Equal(MathHelper.PiOver4, Partida.Leer<float>(avatar, "cameraRotation"), 3);
				Assert.Equal(40, Partida.Leer<float>(avatar, "cameraDistance"));
				VirtualGamePad.SetAxis(Eje.RightThumbX, 0);
				VirtualGamePad.SetAxis(Eje.LeftTrigger, 0);
				VirtualGamePad.SetAxis(Eje.RightTrigger, 1);
				p.Segundos(1);
				Assert.Equal(10, Partida.Leer<float>(avatar, "cameraDistance"));
				VirtualGamePad.SetAxis(Eje.RightTrigger, 0);

				// Held A charges the power up to 27, then it falls back; the pad vibrates meanwhile.
				VirtualGamePad.SetButton(Buttons.A, true);
				float maximo = 0;
				// Rising from 1 at 0.4 a frame, the power reaches 27 after 65 frames; by frame 120
				// it has fallen back to about 5.
				for (int ii = 0; ii < 120; ii++)
				{
					p.Frames(1);
					maximo = Math.Max(maximo, p.Get<float>("PowerAcumulation"));
				}
				Assert.Equal(27, maximo);
				Assert.InRange(p.Get<float>("PowerAcumulation"), 4, 6);
				Assert.True(p.Get<float>("factorVibracion") > 0);

				// Released, the ball leaves the hand, flies up and comes down bouncing.
				VirtualGamePad.SetButton(Buttons.A, false);
				// The throw counter, not the release, marks the frame the ball leaves the hand;
				// the vertical speed is read on that frame.
				while (p.Get<int>("numeroVecesLanzadaLaPelotaEnPartidaActual") == 0)
					p.Frames(1);
				Assert.False(avatar.UltimoTiroGancho);
				float subidaNormal = Velocidad(p.BalonActual).Y;
				int rebotes = 0;
				float anterior = subidaNormal;
				for (int ii = 0; ii < 240; ii++)
				{
					p.Frames(1);
					float vy = Velocidad(p.BalonActual).Y;
					// A bounce is counted when the vertical speed turns from below -1 to above 1
					// between frames, so small jitter while resting is not counted.
					if (anterior < -1 && vy > 1)
						rebotes++;
					anterior = vy;
				}
				Assert.True(subidaNormal > 0);
				Assert.True(rebotes >= 1);

				// X throws a hook: with the same charge, half as much again upwards.
				p.Pulsar(Buttons.X, 120);
				while (p.Get<int>("numeroVecesLanzadaLaPelotaEnPartidaActual") == 1)
					p.Frames(1);
				Assert.True(avatar.UltimoTiroGancho);
				Assert.Equal(1.5f * subidaNormal, Velocidad(p.BalonActual).Y, 1);
			}
		}

		[Fact]
		public void BasketsScoreByDistanceDifficultyAndStreakUpToTheFireAndAMissEndsTheStreak()
		{
			using (Partida p = new Partida())
			{
				p.HastaElMenu();
				p.Jugar(0);
				int[,] locales = p.Get<int[,]>("highScoreLocal");
				List<cAmigoAvatar> amigos = p.Get<List<cAmigoAvatar>>("listaAmigosAvatar");
				List<Texture2D> multiplicadores = p.Get<List<Texture2D>>("listaTexturasMultiplicador");
				int esperado = 0;
				for (int seguidas = 0; seguidas < 5; seguidas++)
				{
					// A single try must score; the expected sum follows the rule in the next
					// comment.
					Assert.True(p.Encestar());
					// Easy is difficulty 1: the distance over 10, times 2, times the streak so far plus one.
					esperado += (int)(p.Get<int>("distanciaUltimaCanasta") / 10.0f * 2) * (seguidas + 1);
					// For example, a third basket in a row from distance 25 adds (int)(2.5 * 2) =
					// 5, times 3, which is 15.
					Assert.Equal(esperado, locales[0, 1]);
					Assert.Equal(seguidas + 1, p.Get<int>("numCanastasSeguidas"));
					// The multiplier picture's index is the streak length.
					Assert.Same(multiplicadores[seguidas + 1], p.Get<cObject2D>("fondoMultiplicador").Texture);
				}
				// In a fresh folder the global score equals the local one.
				Assert.Equal(esperado, p.Get<int[,]>("highScoreGlobal")[0, 1]);
				Assert.Equal(5, p.Canastas);
				Assert.Equal("celebrando", Partida.Leer(amigos[0], "estadoAmigo").ToString());
				Assert.Equal(1, Fading(p, "fondoFuego"));

				// After five in a row the ball flies on fire, trailing flames.
				p.Pulsar(Buttons.A, 40);
				while (p.Get<int>("numeroVecesLanzadaLaPelotaEnPartidaActual") == 5)
					p.Frames(1);
				// Ten frames into the flight the ball is on fire and its trail system has live
				// particles; the next 150 frames let it land.
				p.Frames(10);
				Assert.True(Partida.Leer<bool>(p.BalonActual, "onFire"));
				Assert.NotEmpty((System.Collections.IList)Partida.Leer(Partida.Leer(p.BalonActual, "estelaBalon"), "particulas"));
				p.Frames(150);

				// A short throw misses: the streak starts again and the fire goes out.
				p.Lanzar(10);
				Assert.Equal(6, p.Canastas);
				// The miss sets the streak back to 0, and within a second the fire overlay has
				// faded out.
				Assert.Equal(0, p.Get<int>("numCanastasSeguidas"));
				p.Segundos(1);
				Assert.Equal(0, Fading(p, "fondoFuego"));
			}
		}

		[Fact]
		public void OutsideFreePlayAThrowNeedsTheMarkedSpotElseTheHintSaysWhichWay()
		{
			using (Partida p = new Partida())
			{
				p.HastaElMenu();
				p.Jugar(4);
				Entity lugar = p.Get<Entity>("lugarParaTirar");
				cObject2D fondoMoverse = p.Get<cObject2D>("fondoMoverse");

				// With the spot 20 behind, A does not charge, so the power stays at its resting 1,
				// and the hint points backwards.
				lugar.Position = new Vector3(20, 0.1f, 0);
				p.Pulsar(Buttons.A, 10);
				Assert.Equal(1, p.Get<float>("PowerAcumulation"));
				Assert.True(fondoMoverse.Fading > 0);
				Assert.Same(p["texturaMoverseParaDetras"], fondoMoverse.Texture);

				// Forward (the stick up walks towards the basket) to a spot 12 ahead, then the charge works.
				lugar.Position = new Vector3(-12, 0.1f, 0);
				p.Pulsar(Buttons.A, 10);
				Assert.Same(p["texturaMoverseParaDelante"], fondoMoverse.Texture);
				VirtualGamePad.SetAxis(Eje.LeftThumbY, 0.5f);
				// The test walks until within 4 units of the spot, which is near enough for the
				// charge to work.
				while (Vector3.Distance(lugar.Position, p.Avatar.AvatarPosition) >= 4)
					p.Frames(1);
				VirtualGamePad.SetAxis(Eje.LeftThumbY, 0);
				VirtualGamePad.SetButton(Buttons.A, true);
				p.Frames(10);
				Assert.True(p.Get<float>("PowerAcumulation") > 1);
				VirtualGamePad.SetButton(Buttons.A, false);
			}
		}

		[Fact]
		public void TimeAttackLastsTwoMinutesThenTimeOutAndTheSummaryFourSecondsLater()
		{
			using (Partida p = new Partida())
			{
				// Time attack is locked in the trial, so the full game is needed.
				Guide.IsTrialMode = false;
				p.HastaElMenu();
				p.Jugar(1);
				cTimer tiempo = p.Get<cTimer>("temporizadorPartida");
				p.Segundos(1);
				Assert.Equal(119, tiempo.ActualTime, 0);

				// The last seconds, skipped to.
				tiempo.ActualTime = 0.5f;
				// The clock hits zero half a second in; the summary comes between 4.0 s after
				// that, when play is still on, and 4.6 s, when it has arrived.
				p.Segundos(1);
				Assert.Equal(1, Fading(p, "fondoTimeOut"));
				Assert.Equal("jugando", p.Estado("estadosJuego"));
				p.Segundos(3.5f);
				Assert.Equal("jugando", p.Estado("estadosJuego"));
				p.Segundos(0.6f);
				Assert.Equal("resumen", p.Estado("estadosJuego"));
			}
		}

		[Fact]
		public void ATimedGamesEndSavesTheScoresWhichAreBackAtTheNextStart()
		{
			string carpeta;
			int puntos;
			using (Partida p = new Partida())
			{
				Guide.IsTrialMode = false;
				p.HastaElMenu();
				p.Jugar(1);
				Assert.True(p.Encestar());
				puntos = p.Get<int[,]>("highScoreGlobal")[1, 1];
				Assert.True(puntos > 0);
				// 0.1 s is left, then 4.5 s covers the zero and the wait for the summary, when the
				// scores are written.
				p.Get<cTimer>("temporizadorPartida").ActualTime = 0.1f;
				p.Segundos(4.5f);
				Assert.Equal("resumen", p.Estado("estadosJuego"));
				// Time attack on easy is (1 * 5 + 1) * 4 = byte 24.
				Assert.Equal(puntos, BitConverter.ToInt32(File.ReadAllBytes(p.FicheroDePuntuaciones), (1 * 5 + 1) * 4));
				carpeta = p.carpetaDatos;
			}
			using (Partida p = new Partida(carpeta))
			{
				p.HastaElMenu();
				// The global score comes back from the file, while the local one starts again at
				// 0.
				Assert.Equal(puntos, p.Get<int[,]>("highScoreGlobal")[1, 1]);
				Assert.Equal(0, p.Get<int[,]>("highScoreLocal")[1, 1]);
			}
		}

		[Fact]
		public void ABallRisingThroughTheHoopFromBelowDoesNotScore()
		{
			using (Partida p = new Partida())
			{
				p.HastaElMenu();
				p.Jugar(0);
				// Tirar is called directly, starting the ball below the hoop at x -43 and sending
				// it straight up at 40.
				p.BalonActual.Tirar(p.Avatar, Matrix.Identity, new Vector3(-43, 5, 0), new Vector3(0, 40, 0), false, false, false);
				float altura = 0;
				for (int ii = 0; ii < 120; ii++)
				{
					p.Frames(1);
					altura = Math.Max(altura, p.BalonActual.Position.Y);
				}
				// It must rise above 14 and still not count as a basket.
				Assert.True(altura > 14);
				Assert.Equal(0, p.Canastas);
			}
		}

		[Fact]
		public void SurvivorStartsWithAMinuteAndEachBasketAddsSecondsByDifficulty()
		{
			using (Partida p = new Partida())
			{
				Guide.IsTrialMode = false;
				p.HastaElMenu();
				// The left shoulder goes from facil to muyFacil before survivor is started.
				p.Menu(Buttons.LeftShoulder);
				p.Jugar(2);
				cTimer tiempo = p.Get<cTimer>("temporizadorPartida");
				Assert.Equal(60, tiempo.ActualTime, 0);
				float antes = tiempo.ActualTime;
				int frames = 0;
				int canastas = p.Canastas;
				p.Get<Entity>("lugarParaTirar").Position = p.Avatar.AvatarPosition;
				p.Pulsar(Buttons.A, 40);
				while (p.Canastas == canastas && frames < 300)
				{
					p.Frames(1);
					frames++;
				}
				// The clock kept running for Pulsar's 40 held frames and 1 released frame, plus
				// the frames waited; for example 41 + 79 = 120 frames is 2 s, so 60 would read 83.
				Assert.Equal(canastas + 1, p.Canastas);
				// Very easy adds 25 s; the game clock went on meanwhile.
				Assert.Equal(antes - (41 + frames) / 60f + 25, tiempo.ActualTime, 1);
			}
		}

		[Fact]
		public void MasterGivesFiveShotsABasketGivesOneBackAndNoneLeftIsGameOver()
		{
			using (Partida p = new Partida())
			{
				Guide.IsTrialMode = false;
				p.HastaElMenu();
				p.Jugar(3);
				Assert.Equal(5, p.Get<int>("numTirosMaximoEnPartida"));
				// A basket spends one shot and gives one back, so the count stays at five.
				Assert.True(p.Encestar());
				Assert.Equal(5, p.Get<int>("numTirosMaximoEnPartida"));
				// Ten-frame charges miss, and each takes one shot away, down to none.
				for (int ii = 4; ii >= 0; ii--)
				{
					p.Get<Entity>("lugarParaTirar").Position = p.Avatar.AvatarPosition;
					p.Lanzar(10);
					Assert.Equal(ii, p.Get<int>("numTirosMaximoEnPartida"));
				}
				Assert.Equal(1, Fading(p, "fondoGameOver"));
				// No shot left, the pad is not heard any more.
				p.Pulsar(Buttons.A, 10);
				// The power stays at its resting 1.
				Assert.Equal(1, p.Get<float>("PowerAcumulation"));
				p.Segundos(4);
				Assert.Equal("resumen", p.Estado("estadosJuego"));
			}
		}

		[Fact]
		public void ObstacleMovesBouncesBallsBackAndABasketAddsTimeAndChangesItsLook()
		{
			using (Partida p = new Partida())
			{
				p.HastaElMenu();
				p.Jugar(4);
				Entity obstaculo = p.Get<Entity>("obstaculo");
				Vector3 antes = obstaculo.Position;
				// Within 30 frames the obstacle has moved, yet its X stays at -36.
				p.Frames(30);
				Assert.NotEqual(antes, obstaculo.Position);
				Assert.Equal(-36, obstaculo.Position.X, 3);

				// A ball that flies into it comes back.
				cBalon balon = p.BalonActual;
				// The ball starts 1 unit on the +X side of the obstacle and flies towards it at
				// (-10, 10, 2).
				balon.Tirar(p.Avatar, Matrix.Identity, obstaculo.Position + Vector3.UnitX, new Vector3(-10, 10, 2), false, false, false);
				p.Frames(3);
				// Three frames later only the X speed has turned round: Y still rises and Z is
				// about 2.
				Assert.True(Velocidad(balon).X > 0);
				Assert.True(Velocidad(balon).Y > 5);
				Assert.Equal(2, Velocidad(balon).Z, 1);

				// The texture is cleared so that the check below can only pass if a basket picked
				// a new one from the first five.
				obstaculo.texture = null;
				cTimer tiempo = p.Get<cTimer>("temporizadorPartida");
				// With the clock set to 30 and up to five tries, a basket must take it past 40.
				tiempo.ActualTime = 30;
				Assert.True(p.Encestar(5));
				Assert.Contains(obstaculo.texture, p.Get<List<Texture2D>>("listaTexturasOstaculos").GetRange(0, 5));
				Assert.True(tiempo.ActualTime > 40);
			}
		}

		[Fact]
		public void BullsEyeLightsOneOfNineTargetsAndAHitBlinksItLightsAnotherAndAddsTime()
		{
			using (Partida p = new Partida())
			{
				Guide.IsTrialMode = false;
				p.HastaElMenu();
				p.Jugar(5);
				// One frame lets the targets and the lit one be set up.
				p.Frames(1);
				List<PhyEntity> dianas = p.Get<List<PhyEntity>>("listaDianas");
				Assert.Equal(9, dianas.Count);
				int encendida = p.Get<int>("indiceDianaActivada");
				for (int ii = 0; ii < 9; ii++)
					Assert.Same(p[ii == encendida ? "texturaDianaActivada" : "texturaDianaDesactivada"], dianas[ii].texture);

				cTimer tiempo = p.Get<cTimer>("temporizadorPartida");
				int canastas = p.Canastas;
				// Charges of 30 to 56 frames, 2 apart, are tried until one hits; the clock is
				// reset to 30 on each try so the game cannot end, and each try waits up to 150
				// frames.
				for (int k = 30; k <= 56 && p.Canastas == canastas; k += 2)
				{
					tiempo.ActualTime = 30;
					p.Get<Entity>("lugarParaTirar").Position = p.Avatar.AvatarPosition;
					p.Pulsar(Buttons.A, k);
					for (int ii = 0; ii < 150 && p.Canastas == canastas; ii++)
						p.Frames(1);
				}
				Assert.Equal(canastas + 1, p.Canastas);
				Assert.True(tiempo.ActualTime > 40);
				// The hit target's blink timer is running.
				Assert.False(p.Get<List<cTimer>>("listaTemporizadoresDianasParpadeando")[encendida].GetZero());
			}
		}

		[Fact]
		public void PauseWithBackOrStartResumesWithAAndEndsWithXToTheSummarySaving()
		{
			using (Partida p = new Partida())
			{
				p.HastaElMenu();
				p.Jugar(0);
				Assert.True(p.Encestar());
				// Back pauses, and A resumes.
				p.Menu(Buttons.Back);
				Assert.Equal("pausado", p.Estado("estadosJuego"));
				p.Menu(Buttons.A);
				Assert.Equal("jugando", p.Estado("estadosJuego"));
				// Back in play, the pad is not heard for half a second.
				p.Menu(Buttons.Start);
				// Menu takes 2 + 1 + 16 = 19 frames, under the half second, so this Start is
				// ignored; after 0.3 s more the next one pauses.
				Assert.Equal("jugando", p.Estado("estadosJuego"));
				p.Segundos(0.3f);
				p.Menu(Buttons.Start);
				Assert.Equal("pausado", p.Estado("estadosJuego"));
				// Byte 4 is free play on easy: pausing has not saved, but ending with X has.
				Assert.Equal(0, BitConverter.ToInt32(File.ReadAllBytes(p.FicheroDePuntuaciones), 1 * 4));
				p.Menu(Buttons.X);
				Assert.Equal("resumen", p.Estado("estadosJuego"));
				Assert.Equal(p.Get<int[,]>("highScoreGlobal")[0, 1], BitConverter.ToInt32(File.ReadAllBytes(p.FicheroDePuntuaciones), 1 * 4));

				// The summary: shots, baskets, ratio, distance, local and global score; A goes to the menu.
				p.Segundos(0.6f);
				string resumen = p.Get<cTextWriter>("manejadorDeTextoResumen").Texto;
				int puntos = p.Get<int[,]>("highScoreLocal")[0, 1];
				// The summary text is compared word for word, spelling included.
				Assert.StartsWith("You shoot 1 times.\nYou made 1 baskets.\nThe average ratio is 100%\nThe highest distance is " + p["distanciaUltimaCanasta"], resumen);
				Assert.Contains("Your local higscore in FREESTYLE\nand Easy mode is " + puntos, resumen);
				Assert.Contains("Your global highscore is " + puntos, resumen);
				p.Menu(Buttons.A);
				Assert.Equal("menu", p.Estado("estadosJuego"));
			}
		}

		[Fact]
		public void EachSceneHasItsFogAndParticlesTheGraveyardItsZombiesAndTheHospitalItsStretcher()
		{
			using (Partida p = new Partida())
			{
				Guide.IsTrialMode = false;
				p.HastaElMenu();
				cBase dBase = p.Base;
				// Both arrays are indexed by scene number; a null marks a scene with no particle
				// list and no fog.
				string[] listas = { "listaParticulasPlaya", "listaParticulasNieve", "listaParticulasCementerio", null, null, "listaParticulasJapon" };
				Vector3[] nieblas = { Color.White.ToVector3(), Color.White.ToVector3(), Color.Gray.ToVector3(), Vector3.Zero, Vector3.Zero, new Color(172, 118, 49).ToVector3() };
				for (int escena = 0; escena < 6; escena++)
				{
					// Each scene gets a second to settle before it is checked; scene 0 comes
					// first, and each right trigger pull steps one on.
					p.Frames(60);
					Assert.Equal(escena, (int)p["escenarioActualActivado"]);
					// Fog is on exactly in the scenes that have particles, and only the current
					// scene's particle systems are enabled.
					Assert.Equal(listas[escena] != null, dBase.FogEnabled);
					if (dBase.FogEnabled)
						Assert.Equal(nieblas[escena], dBase.FogColor);
					foreach (string lista in listas)
						if (lista != null)
							foreach (ParticleSystem3D sistema in (List<ParticleSystem3D>)p[lista])
								Assert.Equal(lista == listas[escena], sistema.enabled);
					if (listas[escena] != null)
						Assert.NotEmpty((System.Collections.IList)Partida.Leer(((List<ParticleSystem3D>)p[listas[escena]])[0], "particulas"));
					Assert.True(p.Get<List<PhyEntity>>("listaEscenarios")[escena].Fading == 1);
					if (escena < 5)
						p.Menu(Eje.RightTrigger);
				}
				// The sky, scaled up in Japan, stands where it is placed.
				Entity cielo = p.Get<Entity>("skyboxDeDia");
				// After a Draw with identity matrices, the sky's world translation is its
				// position.
				cielo.Draw(new GameTime(), Matrix.Identity, Matrix.Identity);
				Assert.Equal(cielo.Position, cielo.LocalWorld.Translation);
				// An environment-mapped model casts a black shadow.
				Model espejo = new ContentManager(p.juego.Services, p.juego.Content.RootDirectory).Load<Model>("Mallas/skybox");
				foreach (ModelMesh malla in espejo.Meshes)
					foreach (ModelMeshPart parte in malla.MeshParts)
						parte.Effect = new EnvironmentMapEffect(p.juego.GraphicsDevice);
				new Entity(dBase, null, "skybox", cTipoRender.enviroment, Entity.NO_TEXTURA) { Model = espejo }.GenerateShadow(Matrix.Identity, Matrix.Identity, Matrix.Identity);
				Assert.Equal(Vector3.Zero, ((EnvironmentMapEffect)espejo.Meshes[0].Effects[0]).DiffuseColor);

				// The graveyard: zombie heads for balls, zombies for companions.
				for (int ii = 0; ii < 3; ii++)
				{
					// Three left trigger pulls step back from japon to cementerio.
					p.Menu(Eje.LeftTrigger);
				}
				Assert.Equal("cementerio", p.Estado("escenarioActualActivado"));
				p.Jugar(0);
				p.Pulsar(Buttons.A);
				// Each zombie head is drawn with its own texture, and both come up.
				HashSet<Model> cabezas = new HashSet<Model>();
				for (int ii = 0; ii < 20; ii++)
				{
					// The expected head model is worked out from the current ball texture; twenty
					// redraws of the choice must bring up both heads.
					string cabeza = dBase.TexturaBalonActual == Partida.Leer(dBase, "texturaZombie1") ? "modeloCabezaZombie1" : "modeloCabezaZombie2";
					Assert.Same(Partida.Leer(dBase, cabeza), dBase.ModeloBalonActual);
					cabezas.Add(dBase.ModeloBalonActual);
					dBase.RecalcularIndiceTexturaBalon(true);
				}
				Assert.Equal(2, cabezas.Count);
				// Every companion's zombie is fully shown.
				foreach (cAmigoAvatar amigo in p.Get<List<cAmigoAvatar>>("listaAmigosAvatar"))
					Assert.Equal(1, amigo.zombie.Fading);

				// The hospital: the player lies on a stretcher, and now and then a ball carries an avatar.
				p.Segundos(2);
				p.Menu(Buttons.Start);
				p.Menu(Buttons.X);
				p.Segundos(0.5f);
				p.Menu(Buttons.A);
				p.Segundos(0.6f);
				// Two right trigger pulls go from cementerio to hospital.
				for (int ii = 0; ii < 2; ii++)
				{
					p.Menu(Eje.RightTrigger);
				}
				Assert.Equal("hospital", p.Estado("escenarioActualActivado"));
				p.Jugar(0);
				p.Frames(2);
				Assert.Equal(1, Partida.Leer<Entity>(p.Avatar, "entidadCamilla").Fading);
				// Throws with a 20-frame charge are repeated, up to 60, until one ball carries
				// avatars; then its own ball model is hidden.
				for (int ii = 0; ii < 60 && !Partida.Leer<bool>(p.BalonActual, "lanzamosAvatares"); ii++)
					p.Lanzar(20);
				Assert.True(Partida.Leer<bool>(p.BalonActual, "lanzamosAvatares"));
				Assert.Equal(0, Partida.Leer<Entity>(p.BalonActual, "entidadBalon").Fading);
			}
		}
	}
}
