/*
 * Runs an avatar basketball game inside the XNA Game loop. Update drives a global state machine
 * through the intro, staged loading, the intro video, press-start, save-device and highscore
 * loading, and then normal play, and Draw renders only what that state allows. During play,
 * UpdateAllAssets runs a fixed sequence each frame: the pad is read and may be replaced by a
 * neutral state, the HUD and menus react, then the avatar, basket detection and scoring run, and
 * the previous pad state is stored last so button releases can be detected. All modes share one
 * set of counters, timers and per-mode, per-difficulty score tables, and each mode's Gestionar
 * method only decides when its game ends. Global scores and the inverted-axes flag are written
 * through an EasyStorage player save device as a fixed-order run of integers, and storage failures
 * switch saving off for the run.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using JigLibX.Collision;
using JigLibX.Utils;
using JigLibX.Math;
using JigLibX.Geometry;
using JigLibX.Physics;
using EasyStorage;
using System.IO;
using System.Threading;
using SkinnedModel;

namespace AvatarStreetBasketball2
{
	/// <summary>
	/// This is the main type for your game
	/// </summary>
	public class AvatarBasket : Microsoft.Xna.Framework.Game
	{
		/// <summary>
		/// Score table indexed [game mode, difficulty] by the ordinals of cTipoPartida and
		/// cDificultad. It is the only table written to and read from storage, and UpdateAvatar
		/// raises a cell whenever the matching highScoreLocal cell passes it.
		/// </summary>
		private int[,] highScoreGlobal = new int[NUM_MODOSDEJUEGO, NUM_DIFICULTADES];
		/// <summary>
		/// Running totals for each mode and difficulty during this run. Neither ResetearPartidas
		/// nor any other method shown clears them, so each new game of the same mode and difficulty
		/// adds to the same cell. They are never saved.
		/// </summary>
		private int[,] highScoreLocal = new int[NUM_MODOSDEJUEGO, NUM_DIFICULTADES];
		/// <summary>
		/// Six modes: cTipoPartida without exit. The same count sizes the help textures, the
		/// ranking pages and the saved block of scores, so changing it also changes the save file
		/// layout.
		/// </summary>
		private const int NUM_MODOSDEJUEGO = 6;
		/// <summary>
		/// One basket model, one detection radius and one difficulty label are loaded for each of
		/// these five difficulties.
		/// </summary>
		private const int NUM_DIFICULTADES = 5;
		/// <summary>
		/// Top-level state while the game runs: menu, then jugando, then pausado or resumen, then
		/// back to menu. Only UpdateHUD and the mode handlers change it.
		/// </summary>
		enum cEstadosJuego { jugando, menu, pausado, resumen };
		cEstadosJuego estadosJuego = cEstadosJuego.menu;
		/// <summary>
		/// Ordinals 0..4 index listaCanastas, listaDistanciasDeteccionBalon,
		/// listaTexturasDificultad and the score tables. The ordinal plus one also multiplies each
		/// basket's score.
		/// </summary>
		public enum cDificultad { muyFacil, facil, normal, dificil, locura };
		cDificultad dificultad = cDificultad.facil;

		/// <summary>
		/// Four balls used in turn. NuevoTiro moves indiceBalonActual to the next one, so an
		/// earlier ball can still be in flight while a new one is thrown.
		/// </summary>
		private List<cBalon> listaBalones = new List<cBalon>();
		/// <summary>
		/// One basket per difficulty. Outside target mode, only the basket at index (int)dificultad
		/// is active; the others are parked far from the court.
		/// </summary>
		private List<PhyEntity> listaCanastas = new List<PhyEntity>();
		/// <summary>
		/// Nine targets. The same index selects their position in listaPosicionesDianas and their
		/// blink timer in listaTemporizadoresDianasParpadeando.
		/// </summary>
		private List<PhyEntity> listaDianas = new List<PhyEntity>();
		private List<cTimer> listaTemporizadoresDianasParpadeando = new List<cTimer>();
		private List<Vector3> listaPosicionesDianas = new List<Vector3>();
		private List<Texture2D> listaTexturasOstaculos = new List<Texture2D>();
		/// <summary>
		/// Radius for a ball hitting the obstacle. It starts at 1, and GestionarPartidaObstaculos
		/// sets it to 5.4 on every frame it runs.
		/// </summary>
		private float escalaObstaculo = 1f;
		/// <summary>
		/// Entities passed to the constructors of the balls, baskets, targets, obstacle, marker and
		/// avatars. DrawAssets draws them in list order after the scenery and the shadow overlay.
		/// </summary>
		private List<Entity> scene = new List<Entity>();
		private List<cAmigoAvatar> listaAmigosAvatar = new List<cAmigoAvatar>();
		private List<string> listaNombresEscenarios = new List<string>();
		private List<PhyEntity> listaEscenarios = new List<PhyEntity>();
		/// <summary>
		/// Particle systems handed to the balls and the avatar. They are updated, enabled and drawn
		/// whatever the scenery, while each per-scenery list below is enabled and drawn only for
		/// its own scenery.
		/// </summary>
		private List<ParticleSystem3D> listaParticulasQueSeDibujanSiempre = new List<ParticleSystem3D>();
		private List<CopoNieve> listaCoposNieve = new List<CopoNieve>();
		private List<cVientoNieve> listaVientoNieve = new List<cVientoNieve>();
		private List<ParticleSystem3D> listaParticulasNieve = new List<ParticleSystem3D>();
		private List<cPetalosJapon> listaHojasJapon = new List<cPetalosJapon>();
		private List<cVientoJapon> listaVientoTierraJapon = new List<cVientoJapon>();
		private List<ParticleSystem3D> listaParticulasJapon = new List<ParticleSystem3D>();
		private List<cVientoPlaya> listaVientoPlaya = new List<cVientoPlaya>();
		private List<ParticleSystem3D> listaParticulasPlaya = new List<ParticleSystem3D>();
		private List<cVientoCementerio> listaVientoCementerio = new List<cVientoCementerio>();
		private List<ParticleSystem3D> listaParticulasCementerio = new List<ParticleSystem3D>();
		private List<ParticleSystem3D> listaParticulasHospital = new List<ParticleSystem3D>();
		/// <summary>
		/// Ordinals index the menu option backgrounds, the score rows and the help textures. exit
		/// is last (6) and quits the game when chosen.
		/// </summary>
		private enum cTipoPartida { freeStyle, twoMinutes, survivor, master, obstaculos, dianas, exit };
		private cTipoPartida tipoPartida = cTipoPartida.freeStyle;
		/// <summary>
		/// Each mode has its own sub-state. Every contadorAntesDeEmpezar state moves to enJuego on
		/// the first frame its handler runs, so no countdown actually shows.
		/// </summary>
		enum cEstadosPartidaFreeStyle { enJuego };
		cEstadosPartidaFreeStyle estadosPartidaFreeStyle = cEstadosPartidaFreeStyle.enJuego;
		enum cEstadosPartidatwoMinutes { contadorAntesDeEmpezar, enJuego };
		cEstadosPartidatwoMinutes estadosPartidatwoMinutes = cEstadosPartidatwoMinutes.contadorAntesDeEmpezar;
		enum cEstadosPartidaSurvivor { contadorAntesDeEmpezar, enJuego };
		cEstadosPartidaSurvivor estadosPartidaSurvivor = cEstadosPartidaSurvivor.contadorAntesDeEmpezar;
		enum cEstadosPartidaMaster { enJuego };
		cEstadosPartidaMaster estadosPartidaMaster = cEstadosPartidaMaster.enJuego;
		enum cEstadosPartidaObstaculos { contadorAntesDeEmpezar, enJuego };
		cEstadosPartidaObstaculos estadosPartidaObstaculos = cEstadosPartidaObstaculos.contadorAntesDeEmpezar;
		enum cEstadosPartidaDianas { contadorAntesDeEmpezar, enJuego };
		cEstadosPartidaDianas estadosPartidaDianas = cEstadosPartidaDianas.contadorAntesDeEmpezar;

		/// <summary>
		/// Index into listaBalones of the ball thrown last. All detection in UpdateAvatar looks
		/// only at this ball.
		/// </summary>
		private int indiceBalonActual = 0;
		/// <summary>
		/// Ground plane for shadows. Its normal is up and its distance is -0.01, so it is the plane
		/// y = 0.01, just above the floor.
		/// </summary>
		Plane plane;
		/// <summary>
		/// Off-screen target the shadows are rendered into before being overlaid on the scenery. It
		/// is sized to the back buffer in LoadContent.
		/// </summary>
		RenderTarget2D shadowRenderTarget;
		cObject2D sombraRTT;
		/// <summary>
		/// Index 0..8 of the target that scores in target mode. It is picked at random after each
		/// hit.
		/// </summary>
		int indiceDianaActivada = 0;
		Texture2D texturaDianaActivada;
		Texture2D texturaDianaDesactivada;
		Texture2D texturaDianaParpadeo;
		/// <summary>
		/// Milliseconds counter that wraps every second. Values above 500 mark the half of the
		/// second in which a recently hit target shows its blink texture.
		/// </summary>
		float contadorParpadeoDiana;
		/// <summary>
		/// Path the obstacle follows in obstacle mode. It is rebuilt each time it reaches its end.
		/// </summary>
		private cSpline splineObstaculo;
		private Entity obstaculo;

		private cAvatar avatarJuego;
		private bool seHaTiradoAlMenosUnaVezEstaPartida = false;

		private cAvatarMenu avatarMenu;
		
		/// <summary>
		/// Ordinals index listaEscenarios, listaNombresEscenarios, listaMusicas and
		/// listaFondosEscenario. All of these are built in this enum's order in LoadScene,
		/// LoadMusicAndSound and LoadHUD.
		/// </summary>
		private enum cNombresEscenarios { playa, nieve, cementerio, ciudad, hospital, japon };
		cNombresEscenarios escenarioActualActivado = cNombresEscenarios.playa;
		/// <summary>
		/// Marker for where the player must stand to shoot. It is parked at 999999 on each axis
		/// when no spot applies.
		/// </summary>
		Entity lugarParaTirar;
		/// <summary>
		/// Point handed to the avatar each frame as what it aims at: either the active target or
		/// the upper basket detection point.
		/// </summary>
		Vector3 targetParaAvatar;
		/// <summary>
		/// Sky model. UpdateParticulas rescales it for each scenery.
		/// </summary>
		Entity skyboxDeDia;

		/*Image layer*/
		cObject2D fondoMenu;
		/// <summary>
		/// Message layer drawn only while saving is switched off.
		/// </summary>
		cObject2D fondoNoSaves;

		/// <summary>
		/// Minimum seconds between two menu actions. Holding a stick or button therefore repeats
		/// the action about four times a second instead of every frame.
		/// </summary>
		float tiempoEntreAccionesDeMenus = 0.25f;
		cTimer temporizadorEntreAccionesDeMenus = new cTimer();
		int indiceFondoFuego = 0;
		cObject2D fondoFuego;
		cTimer temporizadorFondoFuego = new cTimer();
		List<Texture2D> listaTexturasFuego = new List<Texture2D>();
		List<cObject2D> listaFondosEscenario = new List<cObject2D>();
		List<cObject2D> listaCaretos = new List<cObject2D>();
		List<cSpline> listaSplinesCaretos = new List<cSpline>();
		List<cObject2D> listaFondosOpcion = new List<cObject2D>();
		/// <summary>
		/// Ranking page shown while B is held. It wraps over 0..5, one page per mode.
		/// </summary>
		int indicePaginaEstadisticasEnBaseAModoDeJuego = 0;
		cObject2D fondoStats;
		List<Texture2D> listaTexturasStats = new List<Texture2D>();
		cObject2D fondoAyuda;
		cTextWriter textoEjesInvertidos;
		/// <summary>
		/// Limits how often the inverted-axes option can flip while its button is held.
		/// </summary>
		cTimer temporizadorAntesDeCambiarEjesInvertido;
		List<Texture2D> listaTexturasAyuda = new List<Texture2D>();
		cObject2D fondoRanking;
		cObject2D fondoPurchase;
		cObject2D fondoPause;
		cObject2D fondoTimeOut;
		cObject2D fondoGameOver;
		cObject2D fondoResumen;
		cObject2D fondoDificultad;
		List<Texture2D> listaTexturasDificultad = new List<Texture2D>();
		cObject2D fondoTiempoExtra;
		cObject2D fondoTirosExtra;
		cObject2D fondoMoverse;
		cTimer temporizadorFondoMoverseActivado = new cTimer();
		Texture2D texturaMoverseParaDelante;
		Texture2D texturaMoverseParaDetras;
		cObject2D fondoEspera;
		cTextWriter manejadorDeTextoResumen;
		cTextWriter manejadorDeTextoHighscores;
		cTextWriter manejadorDeTextoDebug;
		cObject2D logoGarvovik;
		cVideo videoGarvovik;
		cTimer temporizadorAntesDePoderQuitarVideoGarvovik;
		cObject2D fondoPressStart;
		cObject2D fondoPressStartParpadeo;
		cObject2D fondoInsertGamepad;
		cObject2D fondoLockedInDemo;
		cObject2D fondoEresUnGuest;
		cTextWriter manejadorDeTextoEstadosCarga;
		/// <summary>
		/// Six multiplier images, indexed by the current streak 0..5.
		/// </summary>
		List<Texture2D> listaTexturasMultiplicador = new List<Texture2D>();
		cCypher2D marcadorBolasMetidas;
		cCypher2D marcadorScoreLocal;
		cCypher2D marcadorScoreGlobal;
		cCypher2D marcadorTiempoPartida;
		cObject2D fondoMultiplicador;
		cTimer temporizadorFondoMultiplicador;
		/// <summary>
		/// Count of baskets in a row, capped at 5. It indexes the stats texture, the multiplier
		/// texture and the basket sound, so the cap keeps those indexes inside their lists.
		/// </summary>
		int numCanastasSeguidas = 0;
		/// <summary>
		/// Points 13.5 and 10 units up, 12 units in X from the basket position. The ball must pass
		/// near both of them for a basket to count.
		/// </summary>
		Vector3 posicionDeteccionSuperior;
		Vector3 posicionDeteccionInferior;
		/// <summary>
		/// Each flag is set the first frame the current ball comes within the difficulty's radius
		/// of its point. ResetScene clears both on each throw.
		/// </summary>
		bool detectorSuperiorDetectado = false;
		bool detectorInferiorDetectado = false;
		/// <summary>
		/// Set once the current throw scores and cleared by the next throw. While it is set, the
		/// miss check in UpdateAvatar does not run.
		/// </summary>
		bool ultimoTiroHaSidoCanasta = false;
		/// <summary>
		/// Half the world distance from the throw position to the upper point, truncated to an
		/// integer. It feeds the score and the summary text.
		/// </summary>
		int distanciaUltimaCanasta = 0;
		int numCanastas = 0;
		Vector3 direccionConAnguloCalculadaEnTiempoReal;
		Vector3 velocidadLanzamientoCalculadaEnTiempoReal;
		/// <summary>
		/// Shots left in this game. Master starts at 5 and gains one per basket; the other modes
		/// use 999999 as no limit. Each throw lowers it by one.
		/// </summary>
		int numTirosMaximoEnPartida = 0;
		/// <summary>
		/// Direction the power meter moves: +1 while filling, -1 after it reaches the maximum, so
		/// holding the button makes power sweep up and down.
		/// </summary>
		int direccionSubidaPower = 1;
		/// <summary>
		/// Throw power, kept between 1 and maxPowerAcumulation. A value above 1 means it has been
		/// charged since the last release.
		/// </summary>
		float PowerAcumulation = 1f;
		int numeroVecesLanzadaLaPelotaEnPartidaActual = 0;
		int numVecesLanzadaLaPelotaDesdeLaUltimaCanasta = 0;
		/// <summary>
		/// Whether the current throw can still score. It becomes false if the ball reaches the
		/// lower point before the upper one, and after the throw has scored.
		/// </summary>
		bool canastaCuantificable = true;
		/// <summary>
		/// Far-away position that stays in place until the first release captures a real position.
		/// </summary>
		Vector3 posicionCuandoLanzamiento = new Vector3(99999, 99999, 99999);
		Vector3 velocidadCuandoLanzamiento = Vector3.Zero;
		/// <summary>
		/// Where the last ball was thrown from. It is used for the distance part of the score.
		/// </summary>
		Vector3 posicionUltimoLanzamiento = Vector3.Zero;
		cTimer temporizadorParpadeo = new cTimer();
		cTimer temporizadorLogoGarvovik = new cTimer();
		cTimer temporizadorFondoTiempoExtra = new cTimer();
		cTimer temporizadorFondoTirosExtra = new cTimer();
		cTimer temporizadorAntesDeAcabarPartidas = new cTimer();
		cTimer temporizadorPartida = new cTimer();
		/// <summary>
		/// True on frames where power is being built. UpdatePowerIncreaser clears it at the start
		/// of each frame and UpdateAvatar passes it to the avatar.
		/// </summary>
		bool acumulandoPoderPararTirar = false;
		/// <summary>
		/// Detection radius per difficulty, from 3 for muyFacil down to 1.25 for locura, filled in
		/// LoadScene.
		/// </summary>
		List<float> listaDistanciasDeteccionBalon = new List<float>();
		/// <summary>
		/// In target mode, the ball counts as a hit within this many units of the active target.
		/// </summary>
		float distanciaDeteccionDiana = 4;
		/// <summary>
		/// Power cap. With power rising at elapsed ms / 40 per frame, filling from 1 to 27 takes
		/// about 1040 ms.
		/// </summary>
		private const float maxPowerAcumulation = 27;

		/*MUSICAS*/
		private cSound sonidoTiempoAcabandose;
		private cSound sonidoCambioSeleccion;
		private cSound sonidoFinDePartida;
		private cSound sonidoInicioDePartida;
		private cSound sonidoLanzamientoBola;
		private cSound sonidoError;
		private List<cSound> listaMusicas = new List<cSound>();
		private List<cSound> listaSonidosCanasta = new List<cSound>();
		private List<cSound> listaSonidosCareto = new List<cSound>();

		/*estados*/
		enum cEstadosGlobales { logoGarvovik, pasandoACargar, cargando, video, pidiendoPressStart, cargarHighscores, pasandoARefrescando, refrescando };
		/// <summary>
		/// Global flow state. Update advances it from logoGarvovik through pasandoACargar,
		/// cargando, video, pidiendoPressStart, cargarHighscores and pasandoARefrescando to
		/// refrescando, and never goes back.
		/// </summary>
		cEstadosGlobales estadosGlobales;
		enum cEstadosDeCarga { scene, music, hud, avatars, finalizado };
		/// <summary>
		/// Loading stage. LoadAssets runs one stage per call, so the loading text changes between
		/// frames.
		/// </summary>
		cEstadosDeCarga estadosDeCarga;

		/// <summary>
		/// Shared context object passed to almost every constructor. It holds the random generator,
		/// the active player index, storage flags and fog settings.
		/// </summary>
		private cBase dBase;

		/// <summary>
		/// Graphics device Manager
		/// </summary>
		private GraphicsDeviceManager graphics;

		/// <summary>
		/// Content Manager, to load all the resources
		/// </summary>
		private ContentManager content;

		/// <summary>
		/// Sprite batch used to draw the 2D Objects of the game
		/// </summary>
		private SpriteBatch spriteBatch;

		/// <summary>
		/// Pad state used by all game logic this frame. It is replaced by gamepadNeutralState
		/// whenever an overlay or a forced pause should swallow input.
		/// </summary>
		private GamePadState gamepadState;
		/// <summary>
		/// A connected GamePadState with nothing pressed, so assigning it to gamepadState swallows
		/// this frame's input while GamepadConnected still tells it from an unplugged pad.
		/// </summary>
		private GamePadState gamepadNeutralState = new GamePadState(new GamePadThumbSticks(), new GamePadTriggers(), new GamePadButtons(), new GamePadDPad());
		/// <summary>
		/// Pad state of the previous frame, stored at the end of UpdateBasicsB. UpdateAvatar
		/// compares it with gamepadState to find released buttons.
		/// </summary>
		private GamePadState gamepadLastState;
		private SoundManager soundManager;

		/// <summary>
		/// Set when a pad presses Start or A on the press-start screen. The player avatar is
		/// updated only after that.
		/// </summary>
		private bool startApretadoEIndiceSeleccionado;

		private PhysicsSystem physicSystem;
		/// <summary>
		/// While this timer runs, and the game is not paused, UpdateBasicsA replaces the pad state
		/// with the neutral one. Resuming sets it to 0.5 s so the A press is not also read as a
		/// shot.
		/// </summary>
		private cTimer temporizadorGamepadNeutroForzado = new cTimer();
		/// <summary>
		/// Refreshed to 1 s on every frame power is charging. Vibration rises while it runs and
		/// falls after it ends.
		/// </summary>
		private cTimer temporizadorVibracionMando = new cTimer();
		/// <summary>
		/// Current motor strength, clamped to 0..0.2 in UpdateVibracionMando.
		/// </summary>
		float factorVibracion = 0f;

		private cTimer temporizadorEspera = new cTimer();

		/// <summary>
		/// Milliseconds gathered toward the next once-per-second framerate sample.
		/// </summary>
		float deltaFPSTime;
		double currentFramerate;

		JigLibX.Physics.ConstraintWorldPoint objectController = new JigLibX.Physics.ConstraintWorldPoint();
		JigLibX.Physics.ConstraintVelocity damperController = new JigLibX.Physics.ConstraintVelocity();
		/// <summary>
		/// While this timer is non-zero in trial mode, the guest message fades in. It is set to 1 s
		/// when X is pressed on the trial menu and cleared if the store opens.
		/// </summary>
		private cTimer temporizadorEresUnGuest = new cTimer();
		/// <summary>
		/// While non-zero in trial mode, the locked-mode message fades in. It is set when a mode
		/// not allowed in trial is started.
		/// </summary>
		private cTimer temporizadorActivarMensajeLockedInTrial = new cTimer();

		/// <summary>
		/// Constructor
		/// </summary>
		public AvatarBasket()
		{
			// Sets up graphics, content, a fixed time step and a JigLibX physics world, and zeroes
			// both score tables. All game objects are created later in LoadContent and LoadAssets,
			// because they need the graphics device and dBase.
			graphics = new GraphicsDeviceManager(this);
			content = new ContentManager(Services);
			Content.RootDirectory = "Content";
			// XNA then calls Update at its fixed target rate, and the per-frame amounts below are
			// scaled by ElapsedGameTime on top of that.
			this.IsFixedTimeStep = true;
			physicSystem = new PhysicsSystem();
			// Sweep-and-prune broad phase for collisions.
			physicSystem.CollisionSystem = new CollisionSystemSAP();
			// Bodies are never frozen when at rest, so resting balls keep being simulated.
			physicSystem.EnableFreezing = false;
			physicSystem.SolverType = PhysicsSystem.Solver.Normal;
			physicSystem.CollisionSystem.UseSweepTests = false;
			// Gravity points along -Y with magnitude 60 world units per second squared.
			physicSystem.Gravity = -60f * Vector3.Up;
			// Eight collision and contact iterations plus fifteen penetration relaxation steps,
			// trading cost for more stable contacts.
			physicSystem.NumCollisionIterations = 8;
			physicSystem.NumContactIterations = 8;
			physicSystem.NumPenetrationRelaxtionTimesteps = 15;

			// Sets every cell of both tables to zero, so a run starts with no scores until a save
			// is loaded.
			for (int ii = 0; ii < NUM_MODOSDEJUEGO; ii++)
			{
				for (int jj = 0; jj < NUM_DIFICULTADES; jj++)
				{
					highScoreGlobal[ii, jj] = 0;
					highScoreLocal[ii, jj] = 0;
				}
			}

			// Guide, Gamer.SignedInGamers and the storage device prompt used later depend on gamer
			// services being registered as a component.
			Components.Add(new GamerServicesComponent(this));
		}

		/// <summary>
		/// Resolución de la pantalla
		/// </summary>
		protected override void Initialize()
		{
			// Resolution is applied before base.Initialize, which goes on to call LoadContent with
			// the device already configured.
			CargarResoluciones();
			base.Initialize();
		}

		/// <summary>
		/// Cargar resolucion de la pantalla
		/// </summary>
		private void CargarResoluciones()
		{
			// Asks for a 1920x1080 full-screen back buffer with vertical sync and multisampling,
			// applied at once.
			graphics.PreferredBackBufferWidth = 1920;
			graphics.PreferredBackBufferHeight = 1080;
			graphics.IsFullScreen = true;
			graphics.SynchronizeWithVerticalRetrace = true;
			graphics.PreferMultiSampling = true;
			graphics.ApplyChanges();
		}

		/// <summary>
		/// Writes global scores on exit. SaveHighscores does nothing when the player is not signed
		/// in or saving is off.
		/// </summary>
		protected override void OnExiting(object sender, EventArgs args)
		{
			SaveHighscores();
			base.OnExiting(sender, args);
		}

		/// <summary>
		/// Clears per-game counters and sub-states before a mode starts. ActivarPartidaActual calls
		/// it first and then overwrites the clock and shot limit set here. PosicionDeTiroAleatorio
		/// and DefinirTipoTargetActualParaAvatar read tipoPartida, so the mode must be chosen
		/// before this runs. The highScoreLocal totals are left as they are.
		/// </summary>
		private void ResetearPartidas()
		{
			numCanastasSeguidas = 0;
			numVecesLanzadaLaPelotaDesdeLaUltimaCanasta = 0;
			estadosPartidaFreeStyle = cEstadosPartidaFreeStyle.enJuego;
			estadosPartidatwoMinutes = cEstadosPartidatwoMinutes.contadorAntesDeEmpezar;
			estadosPartidaSurvivor = cEstadosPartidaSurvivor.contadorAntesDeEmpezar;
			estadosPartidaMaster = cEstadosPartidaMaster.enJuego;
			estadosPartidaObstaculos = cEstadosPartidaObstaculos.contadorAntesDeEmpezar;
			estadosPartidaDianas = cEstadosPartidaDianas.contadorAntesDeEmpezar;
			// Large placeholder time so the clock cannot reach zero before ActivarPartidaActual
			// sets the mode's real time.
			temporizadorPartida.ActualTime = 999999;
			numTirosMaximoEnPartida = 0;
			numeroVecesLanzadaLaPelotaEnPartidaActual = 0;
			numCanastas = 0;
			distanciaUltimaCanasta = 0;
			// Grace period: after a game ends, its end overlay stays for 4 seconds before the
			// summary screen.
			temporizadorAntesDeAcabarPartidas.ActualTime = 4;
			PosicionDeTiroAleatorio();
			// Parks each ball far away at its own X offset (-10000 * index) with zero velocity, so
			// no ball left over from the last game is near a detection point.
			for (int ii = 0; ii < listaBalones.Count; ii++)
			{
				listaBalones[ii].Tirar(avatarJuego, Matrix.Identity, new Vector3(-10000 * ii, -10000, -10000), Vector3.Zero, escenarioActualActivado == cNombresEscenarios.cementerio, escenarioActualActivado == cNombresEscenarios.hospital,false);
			}
			avatarJuego.Reset();
			// Stops any face animation still running from the previous game.
			for (int ii = 0; ii < listaCaretos.Count; ii++)
			{
				listaSplinesCaretos[ii].ForceEnd();
			}
			DefinirTipoTargetActualParaAvatar();
			seHaTiradoAlMenosUnaVezEstaPartida = false;
			// Hides the end overlays left by a previous game.
			fondoTimeOut.Fading = 0;
			fondoGameOver.Fading = 0;
			LoadActualEscenario();
		}

		/// <summary>
		/// Join(0) returns at once, and returns true only if the thread has already finished, so
		/// the negation is true while the thread still runs.
		/// </summary>
		public bool IsAlive(Thread t)
		{
			return t.Join(0) == false;
		}

		/// <summary>
		/// In target mode, every basket is parked far away and the nine targets are placed at their
		/// stored positions. Otherwise only the basket whose index equals the difficulty ordinal is
		/// placed at (-55, 0, 0), for example normal (2) shows canasta_2, and every target is
		/// parked at a distinct far-away point.
		/// </summary>
		private void DefinirTipoTargetActualParaAvatar()
		{
			if (tipoPartida == cTipoPartida.dianas)
			{
				for (int ii = 0; ii < listaCanastas.Count; ii++)
				{
					listaCanastas[ii].SetActive(false, new Vector3(-99999, -1000 * ii, -1000 * ii));
				}
				for (int ii = 0; ii < listaDianas.Count; ii++)
				{
					listaDianas[ii].SetActive(true, listaPosicionesDianas[ii]);
				}
			}
			else
			{
				for (int ii = 0; ii < listaCanastas.Count; ii++)
				{
					if (((int)dificultad) != ii)
					{
						listaCanastas[ii].SetActive(false, new Vector3(-99999, -1000 * ii, -99999));
					}
					else
					{
						listaCanastas[ii].SetActive(true, new Vector3(-55, 0, 0));
					}
				}
				for (int ii = 0; ii < listaDianas.Count; ii++)
				{
					listaDianas[ii].SetActive(false, new Vector3(-99999 * ii, -444444, -444444));
				}
			}
		}

		/// <summary>
		/// Called each frame before the avatar update, so the aim point follows the newly chosen
		/// target right after a hit.
		/// </summary>
		private void ObtenerTargetActualParaAvatar()
		{
			if (tipoPartida == cTipoPartida.dianas)
			{
				targetParaAvatar = listaDianas[indiceDianaActivada].Position;
			}
			else
			{
				targetParaAvatar = posicionDeteccionSuperior;
			}
		}

		/// <summary>
		/// Añadir tiempo a temporizador de partida por canasta
		/// </summary>
		private void AnadirTiempoAPartidaPorCanasta()
		{

			// Time bonus per basket for the timed modes that call this: 25, 20, 15, 10 or 5
			// seconds from muyFacil to locura. For example a basket on dificil with 3 s left
			// leaves 13 s.
			switch (dificultad)
			{
				case cDificultad.muyFacil:
					temporizadorPartida.ActualTime += 25f;
					break;
				case cDificultad.facil:
					temporizadorPartida.ActualTime += 20f;
					break;
				case cDificultad.normal:
					temporizadorPartida.ActualTime += 15f;
					break;
				case cDificultad.dificil:
					temporizadorPartida.ActualTime += 10f;
					break;
				case cDificultad.locura:
					temporizadorPartida.ActualTime += 5f;
					break;
			}
		}

		/// <summary>
		/// Metodo que informa a la partida actual que se ha metido una bola al aro.
		/// </summary>
		private void InformarAPartidaDeNuevaCanasta()
		{
			// Called from UpdateAvatar once per counted basket, after the streak has been updated.
			// It moves the throwing spot, replays the net animation, applies the mode's reward,
			// and then shows the multiplier for the new streak.
			PosicionDeTiroAleatorio();
			// The net animation is replayed only once the previous one has ended, so quick baskets
			// do not restart it midway.
			if (listaCanastas[(int)dificultad].AnimationEnded())
			{
				listaCanastas[(int)dificultad].PasarAAnimacion("moverred");
			}
			switch (tipoPartida)
			{
				case cTipoPartida.freeStyle:
					break;
				case cTipoPartida.twoMinutes:
					break;
				case cTipoPartida.survivor:
					AnadirTiempoAPartidaPorCanasta();
					// The extra-time overlay fades in while this 1 s timer runs, driven from
					// GestionarPartidas.
					temporizadorFondoTiempoExtra.ActualTime = 1;
					break;
				case cTipoPartida.master:
					// In master a basket gives back a shot, so a run of baskets keeps the game
					// going.
					numTirosMaximoEnPartida++;
					temporizadorFondoTirosExtra.ActualTime = 1;
					break;
				case cTipoPartida.obstaculos:
					AnadirTiempoAPartidaPorCanasta();
					temporizadorFondoTiempoExtra.ActualTime = 1;
					// A basket changes the obstacle's look to a randomly picked texture.
					int ale = dBase.random.Next(0, 6);
					if (ale >= 5)
					{
						ale = 0;
					}
					obstaculo.texture = listaTexturasOstaculos[ale];
					break;
				case cTipoPartida.dianas:
					AnadirTiempoAPartidaPorCanasta();
					temporizadorFondoTiempoExtra.ActualTime = 1;
					// The target just hit blinks for 2 s. A new active target is then drawn from
					// 0..8, and it can be the same one again.
					listaTemporizadoresDianasParpadeando[indiceDianaActivada].ActualTime = 2;
					indiceDianaActivada = dBase.random.Next(0, 9);
					if (indiceDianaActivada >= 9)
					{
						indiceDianaActivada = 0;
					}
					break;
				case cTipoPartida.exit:
					Exit();
					break;
			}
			// Uses numCanastasSeguidas as already updated by the caller, so the multiplier shown
			// matches the new streak.
			ActivarMultiplicadorActualPorCanasta();
		}

		/// <summary>
		/// Posición de tiro aleatorio
		/// </summary>
		private void PosicionDeTiroAleatorio()
		{

			// Freestyle has no throwing spot. The marker is parked, and HayQueMoverseOEsperar also
			// returns false in this mode.
			if (tipoPartida == cTipoPartida.freeStyle)
			{
				lugarParaTirar.Position = 999999 * Vector3.One;
				return;
			}
			// Y is set just above the floor, Z is drawn from [-19, 19) and X from [-38, 42). For
			// example NextDouble returning 0.5 both times gives (2, 0.1, 0).
			Vector3 posicion = 0.1f * Vector3.Up;
			posicion.Z = -19 + 38 * (float)dBase.random.NextDouble();
			posicion.X = -38 + 80 * (float)dBase.random.NextDouble();
			lugarParaTirar.Position = posicion;
		}

		/// <summary>
		/// Starts the selected mode. It resets shared state, then sets the clock and shot limit:
		/// freestyle has no limit on either, twoMinutes has 120 s, survivor, obstaculos and dianas
		/// have 60 s, and master has 5 shots with no clock.
		/// </summary>
		private void ActivarPartidaActual()
		{
			ResetearPartidas();
			switch (tipoPartida)
			{
				case cTipoPartida.freeStyle:
					sonidoInicioDePartida.RestartAndPlay();
					temporizadorPartida.ActualTime = 999999;
					numTirosMaximoEnPartida = 999999;
					break;
				case cTipoPartida.twoMinutes:
					sonidoInicioDePartida.RestartAndPlay();
					temporizadorPartida.ActualTime = 120;
					numTirosMaximoEnPartida = 999999;
					break;
				case cTipoPartida.survivor:
					sonidoInicioDePartida.RestartAndPlay();
					temporizadorPartida.ActualTime = 60;
					numTirosMaximoEnPartida = 999999;
					break;
				case cTipoPartida.master:
					sonidoInicioDePartida.RestartAndPlay();
					temporizadorPartida.ActualTime = 999999;
					numTirosMaximoEnPartida = 5;
					break;
				case cTipoPartida.obstaculos:
					sonidoInicioDePartida.RestartAndPlay();
					temporizadorPartida.ActualTime = 60;
					numTirosMaximoEnPartida = 999999;
					break;
				case cTipoPartida.dianas:
					sonidoInicioDePartida.RestartAndPlay();
					temporizadorPartida.ActualTime = 60;
					numTirosMaximoEnPartida = 999999;
					break;
				// Choosing exit from the menu quits the game here.
				case cTipoPartida.exit:
					Exit();
					break;
			}

		}

		/// <summary>
		/// Gestionar partida FreeStyle
		/// </summary>
		/// <param name="gameTime"></param>
		private void GestionarPartidaFreeStyle(GameTime gameTime)
		{
			// Freestyle never ends by itself, so its single state needs no work each frame.
			switch (estadosPartidaFreeStyle)
			{
				case cEstadosPartidaFreeStyle.enJuego:
					break;
			}
		}

		/// <summary>
		/// Gestionar partida TwoMinutes
		/// </summary>
		/// <param name="gameTime"></param>
		private void GestionarPartidaTwoMinutes(GameTime gameTime)
		{
			// Timed game flow, also copied into survivor, obstaculos and dianas. The first frame
			// switches to enJuego. Under 9 s left a warning sound starts. When the clock reads
			// zero, the time-out overlay and end sound show, and after the 4 s grace the scores
			// are saved and the summary opens.
			switch (estadosPartidatwoMinutes)
			{
				case cEstadosPartidatwoMinutes.contadorAntesDeEmpezar:
					estadosPartidatwoMinutes = cEstadosPartidatwoMinutes.enJuego;
					break;
				case cEstadosPartidatwoMinutes.enJuego:
					// The Fading check stops the warning from restarting once the time-out overlay
					// is showing.
					if (temporizadorPartida.ActualTime < 9 && !sonidoTiempoAcabandose.IsPlaying && fondoTimeOut.Fading <= 0)
					{
						sonidoTiempoAcabandose.RestartAndPlay();
					}
					if (temporizadorPartida.GetZero())
					{
						// Fading is still 0 only on the first frame after time runs out, so the
						// end sound plays once.
						if (fondoTimeOut.Fading <= 0)
						{
							sonidoFinDePartida.RestartAndPlay();
						}
						fondoTimeOut.Fading = 1;
						if (temporizadorAntesDeAcabarPartidas.GetZero())
						{
							SaveHighscores();
							estadosJuego = cEstadosJuego.resumen;
						}
						temporizadorAntesDeAcabarPartidas.Update(gameTime);
					}
					else
					{
						// Holds the grace period at 4 s while time remains, so the countdown
						// always starts fresh from the moment the clock reaches zero.
						temporizadorAntesDeAcabarPartidas.ActualTime = 4;
					}
					// The clock advances after the checks, so the end is noticed on the frame
					// after it reaches zero.
					temporizadorPartida.Update(gameTime);
					break;
			}
		}

		/// <summary>
		/// Gestionar partida Survivor
		/// </summary>
		/// <param name="gameTime"></param>
		private void GestionarPartidaSurvivor(GameTime gameTime)
		{
			// Same flow as GestionarPartidaTwoMinutes. Survivor differs only in that each basket
			// adds time, so the game lasts as long as the player keeps scoring quickly enough.
			switch (estadosPartidaSurvivor)
			{
				case cEstadosPartidaSurvivor.contadorAntesDeEmpezar:
					estadosPartidaSurvivor = cEstadosPartidaSurvivor.enJuego;
					break;
				case cEstadosPartidaSurvivor.enJuego:
					if (temporizadorPartida.ActualTime < 9 && !sonidoTiempoAcabandose.IsPlaying && fondoTimeOut.Fading <= 0)
					{
						sonidoTiempoAcabandose.RestartAndPlay();
					}
					if (temporizadorPartida.GetZero())
					{
						if (fondoTimeOut.Fading <= 0)
						{
							sonidoFinDePartida.RestartAndPlay();
						}
						fondoTimeOut.Fading = 1;
						if (temporizadorAntesDeAcabarPartidas.GetZero())
						{
							SaveHighscores();
							estadosJuego = cEstadosJuego.resumen;
						}
						temporizadorAntesDeAcabarPartidas.Update(gameTime);
					}
					else
					{
						temporizadorAntesDeAcabarPartidas.ActualTime = 4;
					}
					temporizadorPartida.Update(gameTime);
					break;
			}
		}

		/// <summary>
		/// Descubrir nueva cosas que chocar para chocarsela al balon
		/// </summary>
		private void RecrearSplineObstaculo()
		{
			// Picks one of four paths for the obstacle with Next(0,100): 0-24 swings along Z,
			// 25-49 bobs along Y, 50-74 and 75-99 move diagonally. Every path starts and ends at
			// (-36, 15, 0), so moving from the end of one path to the start of the next is
			// seamless.
			splineObstaculo.Clear();
			float consulta = dBase.random.Next(0, 100);
			if (consulta < 25)
			{
				splineObstaculo.AddPoint(new Vector3(-36, 15, 0), false);
                splineObstaculo.AddPoint(new Vector3(-36, 15, -36), false);
                splineObstaculo.AddPoint(new Vector3(-36, 15, 0), false);
                splineObstaculo.AddPoint(new Vector3(-36, 15, 40), false);
                splineObstaculo.AddPoint(new Vector3(-36, 15, 0), true);
			}
			else if (consulta < 50)
			{
				splineObstaculo.AddPoint(new Vector3(-36, 15, 0), false);
                splineObstaculo.AddPoint(new Vector3(-36, 25, 0), false);
                splineObstaculo.AddPoint(new Vector3(-36, 15, 0), false);
                splineObstaculo.AddPoint(new Vector3(-36, 5, 0), false);
                splineObstaculo.AddPoint(new Vector3(-36, 15, 0), true);
			}
			else if (consulta < 75)
			{
				splineObstaculo.AddPoint(new Vector3(-36, 15, 0), false);
                splineObstaculo.AddPoint(new Vector3(-36, 25, -36), false);
                splineObstaculo.AddPoint(new Vector3(-36, 15, 0), false);
                splineObstaculo.AddPoint(new Vector3(-36, 5, 40), false);
                splineObstaculo.AddPoint(new Vector3(-36, 15, 0), true);
			}
			else
			{
			splineObstaculo.AddPoint(new Vector3(-36, 15, 0), false);
                splineObstaculo.AddPoint(new Vector3(-36, 25, -20), false);
                splineObstaculo.AddPoint(new Vector3(-36, 15, 0), false);
                splineObstaculo.AddPoint(new Vector3(-36, 25, 20), false);
                splineObstaculo.AddPoint(new Vector3(-36, 15, 0), true);
			}
			// Restart makes the obstacle begin the new path from its first point.
			splineObstaculo.Restart();
		}

		/// <summary>
		/// Gestionar partida Obstaculos
		/// </summary>
		/// <param name="gameTime"></param>
		private void GestionarPartidaObstaculos(GameTime gameTime)
		{
			// The obstacle moves every frame before the state switch, even before play starts. Its
			// path is replaced when it ends, advanced by elapsed milliseconds, and the obstacle is
			// placed at the path's current point. Timing and ending follow
			// GestionarPartidaTwoMinutes.
			escalaObstaculo = 5.4f;
			if (splineObstaculo.EndState)
			{
				RecrearSplineObstaculo();
			}
			splineObstaculo.UpdateUntilEnd(gameTime.ElapsedGameTime.Milliseconds);
			obstaculo.Position = splineObstaculo.GetActualPoint();
			switch (estadosPartidaObstaculos)
			{
				case cEstadosPartidaObstaculos.contadorAntesDeEmpezar:
					estadosPartidaObstaculos = cEstadosPartidaObstaculos.enJuego;
					break;
				case cEstadosPartidaObstaculos.enJuego:
					if (temporizadorPartida.ActualTime < 9 && !sonidoTiempoAcabandose.IsPlaying && fondoTimeOut.Fading <= 0)
					{
						sonidoTiempoAcabandose.RestartAndPlay();
					}
					if (temporizadorPartida.GetZero())
					{
						if (fondoTimeOut.Fading <= 0)
						{
							sonidoFinDePartida.RestartAndPlay();
						}
						fondoTimeOut.Fading = 1;
						if (temporizadorAntesDeAcabarPartidas.GetZero())
						{
							SaveHighscores();
							estadosJuego = cEstadosJuego.resumen;
						}
						temporizadorAntesDeAcabarPartidas.Update(gameTime);
					}
					else
					{
						temporizadorAntesDeAcabarPartidas.ActualTime = 4;
					}
					temporizadorPartida.Update(gameTime);
					break;
			}
		}

		/// <summary>
		/// Gestionar partida Dianas
		/// </summary>
		/// <param name="gameTime"></param>
		private void GestionarPartidaDianas(GameTime gameTime)
		{
			// Counts elapsed milliseconds and wraps after one second. For example, at 16 ms per
			// frame the counter passes 500 about 32 frames into each cycle, which starts the blink
			// half.
			contadorParpadeoDiana += 1 * gameTime.ElapsedGameTime.Milliseconds;
			if (contadorParpadeoDiana > 1000)
			{
				contadorParpadeoDiana = 0;
			}

			// The active target gets the active texture and all others the inactive one. A target
			// hit within the last 2 s then shows the blink texture instead during the second half
			// of each second.
			for (int ii = 0; ii < listaDianas.Count; ii++)
			{
				if (ii == indiceDianaActivada)
				{
					listaDianas[ii].texture = texturaDianaActivada;
				}
				else
				{
					listaDianas[ii].texture = texturaDianaDesactivada;
				}
				if (!listaTemporizadoresDianasParpadeando[ii].GetZero() && contadorParpadeoDiana > 500)
				{
					listaDianas[ii].texture = texturaDianaParpadeo;
				}
				listaTemporizadoresDianasParpadeando[ii].Update(gameTime);
			}
			// After the target visuals, timing and ending follow GestionarPartidaTwoMinutes.
			switch (estadosPartidaDianas)
			{
				case cEstadosPartidaDianas.contadorAntesDeEmpezar:
					estadosPartidaDianas = cEstadosPartidaDianas.enJuego;
					break;
				case cEstadosPartidaDianas.enJuego:
					if (temporizadorPartida.ActualTime < 9 && !sonidoTiempoAcabandose.IsPlaying && fondoTimeOut.Fading <= 0)
					{
						sonidoTiempoAcabandose.RestartAndPlay();
					}
					if (temporizadorPartida.GetZero())
					{
						if (fondoTimeOut.Fading <= 0)
						{
							sonidoFinDePartida.RestartAndPlay();
						}
						fondoTimeOut.Fading = 1;
						if (temporizadorAntesDeAcabarPartidas.GetZero())
						{
							SaveHighscores();
							estadosJuego = cEstadosJuego.resumen;
						}
						temporizadorAntesDeAcabarPartidas.Update(gameTime);
					}
					else
					{
						temporizadorAntesDeAcabarPartidas.ActualTime = 4;
					}
					temporizadorPartida.Update(gameTime);
					break;
			}
		}

		/// <summary>
		/// Gestionar partida Master
		/// </summary>
		/// <param name="gameTime"></param>
		private void GestionarPartidaMaster(GameTime gameTime)
		{
			//un numeroTirosMaximo en juego que cuando haya tirado X veces finalize la partida, mostrando resultados
			switch (estadosPartidaMaster)
			{
				// Master ends on shots instead of time. Shots only count down on each throw and up
				// on each basket, and the game-over overlay is used in place of the time-out one.
				// There is no clock to advance here.
				case cEstadosPartidaMaster.enJuego:
					// Less-than-or-equal because the count is lowered on every throw and only
					// checked here afterwards.
					if (numTirosMaximoEnPartida <= 0)
					{
						if (fondoGameOver.Fading <= 0)
						{
							sonidoFinDePartida.RestartAndPlay();
						}
						fondoGameOver.Fading = 1;
						if (temporizadorAntesDeAcabarPartidas.GetZero())
						{
							SaveHighscores();
							estadosJuego = cEstadosJuego.resumen;
						}
						temporizadorAntesDeAcabarPartidas.Update(gameTime);
					}
					else
					{
						temporizadorAntesDeAcabarPartidas.ActualTime = 4;
					}
					break;
			}
		}

		/// <summary>
		/// Gestionar Partidas
		/// </summary>
		/// <param name="gameTime"></param>
		private void GestionarPartidas(GameTime gameTime)
		{
			// Runs the active mode's handler, then the overlays every mode shares. It is called
			// only while the state is jugando.
			switch (tipoPartida)
			{
				case cTipoPartida.freeStyle:
					GestionarPartidaFreeStyle(gameTime);
					break;
				case cTipoPartida.twoMinutes:
					GestionarPartidaTwoMinutes(gameTime);
					break;
				case cTipoPartida.survivor:
					GestionarPartidaSurvivor(gameTime);
					break;
				case cTipoPartida.master:
					GestionarPartidaMaster(gameTime);
					break;
				case cTipoPartida.obstaculos:
					GestionarPartidaObstaculos(gameTime);
					break;
				case cTipoPartida.dianas:
					GestionarPartidaDianas(gameTime);
					break;
				case cTipoPartida.exit:
					SaveHighscores();
					Exit();
					break;
			}
			// Silences the low-time warning once the time-out overlay is up.
			if (fondoTimeOut.Fading > 0)
			{
				sonidoTiempoAcabandose.Stop();
			}
			// Outside obstacle mode the obstacle is moved far away, so the hit test in
			// UpdateAvatar cannot trigger.
			if (tipoPartida != cTipoPartida.obstaculos)
			{
				obstaculo.Position = 999999 * Vector3.One;
			}
			// Each bonus overlay fades in at 2 x elapsed ms while its 1 s timer runs, and fades
			// out after the timer ends.
			if (!temporizadorFondoTiempoExtra.GetZero())
			{
				fondoTiempoExtra.IncrementarFading(2 * gameTime.ElapsedGameTime.Milliseconds);
			}
			else
			{
				fondoTiempoExtra.DecrementarFading(2 * gameTime.ElapsedGameTime.Milliseconds);
			}
			if (!temporizadorFondoTirosExtra.GetZero())
			{
				fondoTirosExtra.IncrementarFading(2 * gameTime.ElapsedGameTime.Milliseconds);
			}
			else
			{
				fondoTirosExtra.DecrementarFading(2 * gameTime.ElapsedGameTime.Milliseconds);
			}
			temporizadorFondoTiempoExtra.Update(gameTime);
			temporizadorFondoTirosExtra.Update(gameTime);
		}

		/// <summary>
		/// Reads 30 integers, mode in the outer loop and difficulty in the inner, then one integer
		/// where any non-zero value means inverted axes. This must stay in the same order as
		/// WriteSaves or every value after the first mismatch is misread.
		/// </summary>
		private void ReadSaves(BinaryReader reader)
		{
			for (int ii = 0; ii < NUM_MODOSDEJUEGO; ii++)
			{
				for (int jj = 0; jj < NUM_DIFICULTADES; jj++)
				{
					highScoreGlobal[ii, jj] = reader.ReadInt32();
				}
			}
			if (reader.ReadInt32() == 0)
			{
				dBase.EjesInvertidos = false;
			}
			else
			{
				dBase.EjesInvertidos = true;
			}
		}

		/// <summary>
		/// Writes 31 Int32 values, 124 bytes in all: the global table row by row, then 0 or 1 for
		/// the inverted-axes flag. Local totals are not stored.
		/// </summary>
		private void WriteSaves(BinaryWriter writer)
		{
			for (int ii = 0; ii < NUM_MODOSDEJUEGO; ii++)
			{
				for (int jj = 0; jj < NUM_DIFICULTADES; jj++)
				{
					writer.Write(highScoreGlobal[ii, jj]);
				}
			}

			if (dBase.EjesInvertidos == false)
			{
				writer.Write(0);
			}
			else
			{
				writer.Write(1);
			}
		}
		/// <summary>
		/// Mientras no esté ready la tarjeta seleccionada el juego se queda aquí atrapado, actualizando la variable
		/// </summary>
		public void BloquearActualizandoSaveDeviceMientrasNoEsteReady(bool tenerEnCuentaBusy)
		{
			// Busy-waits on the game thread, updating the device by hand until it reports ready,
			// and also not busy when tenerEnCuentaBusy is set. Nothing else updates or draws while
			// it loops, and it returns only once those conditions hold.
			while (!dBase.PlayerSaveDevice.IsReady || (tenerEnCuentaBusy && dBase.PlayerSaveDevice.IsBusy))
			{
				dBase.PlayerSaveDevice.Update(dBase.GameTime);
			}
		}

		/// <summary>
		/// Creates the player's save device once, because of the null check. It sets the prompt
		/// languages, adds the device as a game component so the game updates it, and hooks the
		/// events that report the player's choice. Any exception during setup switches saving off.
		/// </summary>
		private void LoadPlayerSaveDevice()
		{
			if (dBase.ActualPlayerIsSigned && !dBase.NoSaves)
			{
				try
				{
					if (dBase.PlayerSaveDevice == null)
					{
						EasyStorageSettings.SetSupportedLanguages(new Language[] {
							Language.English, 
							Language.Spanish, 
							Language.French, 
							Language.German, 
							Language.Italian,
							Language.Japanese });

						dBase.PlayerSaveDevice = new PlayerSaveDevice(dBase.IndiceJugadorActivo);
						dBase.game.Components.Add(dBase.PlayerSaveDevice);
						dBase.PlayerSaveDevice.DeviceSelectorCanceled += new EventHandler<SaveDeviceEventArgs>(saveDevice_Canceled);
						dBase.PlayerSaveDevice.DeviceDisconnected += new EventHandler<SaveDeviceEventArgs>(saveDevice_Disconnected);
						dBase.PlayerSaveDevice.SaveCompleted += new SaveCompletedEventHandler(saveDevice_SaveCompleted);
						dBase.PlayerSaveDevice.DeviceSelected += new EventHandler<EventArgs>(saveDevice_Selected);
					}
				}
				catch
				{
					dBase.NoSaves = true;
				}
			}
		}

		#region Comprobaciones de error de SaveDevice

		/// <summary>
		/// Nothing needs to happen when a save finishes.
		/// </summary>
		public void saveDevice_SaveCompleted(Object sender, FileActionCompletedEventArgs args)
		{

		}

		/// <summary>
		/// The cargarHighscores state in Update waits for SaveDeviceSelected before loading. A
		/// later selection also switches saving back on.
		/// </summary>
		public void saveDevice_Selected(Object sender, EventArgs args)
		{
			dBase.SaveDeviceSelected = true;
			dBase.NoSaves = false;
		}

		/// <summary>
		/// Cancelling the device prompt switches saving off, and the cargarHighscores state then
		/// moves on without loading.
		/// </summary>
		public void saveDevice_Canceled(Object sender, EventArgs args)
		{
			dBase.NoSaves = true;
		}

		/// <summary>
		/// If the device is removed, saving is switched off. SaveHighscores then skips writing, and
		/// Draw2DAssets shows the no-saves message.
		/// </summary>
		public void saveDevice_Disconnected(Object sender, EventArgs args)
		{
			dBase.NoSaves = true;
		}
		#endregion

		/// <summary>
		/// Called once, when a pad presses start. It shows the device prompt and returns at once;
		/// the choice arrives later through the event handlers, which the cargarHighscores state
		/// polls. A player who is not signed in gets no saves.
		/// </summary>
		private void CargarSaveDevice()
		{

			try
			{
				if (dBase.ActualPlayerIsSigned && !dBase.NoSaves)
				{
					LoadPlayerSaveDevice();
					if (dBase.PlayerSaveDevice != null)
					{
						dBase.PlayerSaveDevice.PromptForDevice();
					}
				}
				else
				{
					dBase.NoSaves = true;
				}
			}
			catch
			{
				dBase.NoSaves = true;
			}
		}

		/// <summary>
		/// Waits for the device, writes the current table if the file does not exist yet so that
		/// Load always finds one, and then loads the file. Loading overwrites highScoreGlobal and
		/// the inverted-axes flag. Any failure switches saving off.
		/// </summary>
		private void CargarHighscores()
		{
			try
			{
				if (dBase.ActualPlayerIsSigned && !dBase.NoSaves && dBase.PlayerSaveDevice != null)
				{
					BloquearActualizandoSaveDeviceMientrasNoEsteReady(true);
					if (dBase.PlayerSaveDevice.IsReady)
					{
						if (!dBase.PlayerSaveDevice.FileExists(dBase.FilesContainer, dBase.SaveGameFileName))
						{
							dBase.PlayerSaveDevice.Save(dBase.FilesContainer, dBase.SaveGameFileName, stream =>
							{
								BinaryWriter writer = new BinaryWriter(stream);
								// write stuff to the stream, rememeber!! the order that you write to the stream is  
								// the same order that you must read from it and we should keep the order while reading 
								WriteSaves(writer);
							});
						}
						dBase.PlayerSaveDevice.Load(dBase.FilesContainer, dBase.SaveGameFileName, stream =>
						{
							BinaryReader reader = new BinaryReader(stream);
							// read stuff here, rememeber!!, our order from reading is same  
							// order we wrote to the stream 
							ReadSaves(reader);
						});
					}
				}
			}
			catch
			{
				dBase.NoSaves = true;
			}
		}

		/// <summary>
		/// Writes the global table and the axes flag when a signed-in player has a device. It is
		/// called at the end of each mode, when quitting from pause, and on exit. It blocks until
		/// the device is ready.
		/// </summary>
		public void SaveHighscores()
		{
			if (dBase.ActualPlayerIsSigned && !dBase.NoSaves)
			{
				try
				{
					if (dBase.PlayerSaveDevice != null)
					{
						BloquearActualizandoSaveDeviceMientrasNoEsteReady(true);
						if (dBase.PlayerSaveDevice.IsReady)
						{
							dBase.PlayerSaveDevice.Save(dBase.FilesContainer, dBase.SaveGameFileName, (stream) =>
							{
								BinaryWriter writer = new BinaryWriter(stream);
								//write stuff to the stream, rememeber!! the order that you write to the stream is  
								//the same order that you must read from it and we should keep the order while reading 
								WriteSaves(writer);
							});
						}
					}
				}
				catch
				{
					dBase.NoSaves = true;
				}
			}
		}

		/// <summary>
		/// Enables only the scenery whose index equals the current enum ordinal and disables the
		/// rest.
		/// </summary>
		private void LoadActualEscenario()
		{
			for (int ii = 0; ii < listaEscenarios.Count; ii++)
			{
				listaEscenarios[ii].SetActive(ii == (int)escenarioActualActivado, Vector3.Zero);
			}
		}

		/// <summary>
		/// LoadContent will be called once per game and is the place to load
		/// all of your content.
		/// </summary>
		protected override void LoadContent()
		{
            // Builds only what the intro and loading screens need, plus the shared helpers. The
            // scene, sounds, HUD and avatars load later in stages through LoadAssets. dBase is
            // created first because every other object here takes it.
            dBase = new cBase(this);
			plane = new Plane(Vector3.Up, -0.01f);
			// Sized to the back buffer, so the shadow image covers the whole screen when
			// DrawShadows overlays it.
			shadowRenderTarget = new RenderTarget2D(GraphicsDevice, GraphicsDevice.PresentationParameters.BackBufferWidth, GraphicsDevice.PresentationParameters.BackBufferHeight, false,SurfaceFormat.Color, GraphicsDevice.PresentationParameters.DepthStencilFormat);
            sombraRTT = new cObject2D(dBase, "fondoAyuda", new Vector2(512, -384), new Vector2(1024, 768));
            spriteBatch = new SpriteBatch(graphics.GraphicsDevice);
            manejadorDeTextoResumen = new cTextWriter(dBase);
            manejadorDeTextoResumen.Position2D = new Vector2(110, -270);
            manejadorDeTextoResumen.Size = 54;
            manejadorDeTextoResumen.Fading = 0;
            manejadorDeTextoHighscores = new cTextWriter(dBase);
            manejadorDeTextoHighscores.Position2D = new Vector2(90, -270);
            manejadorDeTextoHighscores.Fading = 0;
            manejadorDeTextoDebug = new cTextWriter(dBase);
            manejadorDeTextoDebug.Position2D = new Vector2(220, -370);
            manejadorDeTextoDebug.Size = 13;

            soundManager = new SoundManager();
			// Reads the pad for the player index dBase starts with. The real player index is
			// chosen later at press-start.
			gamepadState = GamePad.GetState(dBase.IndiceJugadorActivo);
			base.LoadContent();
		}

		/// <summary>
		/// Adds one music track per scenery in the order of listaNombresEscenarios, so the music
		/// index equals the scenery ordinal. That is why LoadScene must run first, as the
		/// LoadAssets order ensures.
		/// </summary>
		private void LoadMusicAndSound()
		{
			for (int ii = 0; ii < listaNombresEscenarios.Count; ii++)
			{
				listaMusicas.Add(new cSound(dBase, "music_" + listaNombresEscenarios[ii], true));
			}
			sonidoTiempoAcabandose = new cSound(dBase, "tiempoAcabandose", true);
			sonidoCambioSeleccion = new cSound(dBase, "cambioSeleccion", true);
			// Seven basket sounds, nuevaCanasta_0 to nuevaCanasta_6. The streak, capped at 5,
			// picks among the first six.
			for (int ii = 0; ii < 6 + 1; ii++)
			{
				listaSonidosCanasta.Add(new cSound(dBase, "nuevaCanasta_" + ii.ToString(), true));
			}
			sonidoFinDePartida = new cSound(dBase, "finDePartida", true);
			sonidoInicioDePartida = new cSound(dBase, "inicioDePartida", true);
			sonidoLanzamientoBola = new cSound(dBase, "lanzamientoBola", true);
			sonidoError = new cSound(dBase, "error", true);
			// Three face sounds, matching the three faces built in LoadHUD.
			for (int ii = 0; ii < 3; ii++)
			{
				listaSonidosCareto.Add(new cSound(dBase, "careto" + (ii + 1).ToString(), true));
			}
		}

		/// <summary>
		/// Builds the 3D world: scenery models, the obstacle and its path, balls, baskets, targets,
		/// detection points, scenery particle emitters and the throwing-spot marker. Anything that
		/// indexes sceneries by enum ordinal depends on the name order set here.
		/// </summary>
		private void LoadScene()
		{
			// Radii in cDificultad order. A larger radius makes passing near both detection points
			// easier.
			listaDistanciasDeteccionBalon.Add(3);
			listaDistanciasDeteccionBalon.Add(2);
			listaDistanciasDeteccionBalon.Add(1.75f);
			listaDistanciasDeteccionBalon.Add(1.5f);
			listaDistanciasDeteccionBalon.Add(1.25f);

			/*SKYWORLD DE DIA*/
			skyboxDeDia = new Entity(dBase, scene, "skybox", cTipoRender.normal, Entity.NO_TEXTURA);
			skyboxDeDia.Scale = Vector3.One;
			skyboxDeDia.Position = -100f * Vector3.Up;
			/*Nombres de todos los escenarios*/
			listaNombresEscenarios.Add(cNombresEscenarios.playa.ToString());
			// Names come from the enum itself, so list order matches the ordinals used everywhere
			// else.
			listaNombresEscenarios.Add(cNombresEscenarios.nieve.ToString());
			listaNombresEscenarios.Add(cNombresEscenarios.cementerio.ToString());
			listaNombresEscenarios.Add(cNombresEscenarios.ciudad.ToString());
			listaNombresEscenarios.Add(cNombresEscenarios.hospital.ToString());
			listaNombresEscenarios.Add(cNombresEscenarios.japon.ToString());
			for (int ii = 0; ii < listaNombresEscenarios.Count; ii++)
			{
				// Sceneries get a null scene list. They are drawn on their own in DrawAssets,
				// before the shadow overlay.
				listaEscenarios.Add(new PhyEntity(dBase, null, "escenario_" + listaNombresEscenarios[ii], cTipoRender.normal, Entity.NO_TEXTURA, PhyEntity.DEFAULT_PREFIJO_FISICO));
			}
			// Beach and city sceneries use the non-culled render type.
			listaEscenarios[0].tipoRender = cTipoRender.normalNoCulled;
			listaEscenarios[3].tipoRender = cTipoRender.normalNoCulled;

			/*obstaculos*/
			for (int ii = 0; ii < 6; ii++)
			{
				// Six obstacle textures, obstaculo_1 to obstaculo_6, at indexes 0..5.
				listaTexturasOstaculos.Add(Content.Load<Texture2D>("Texturas/obstaculo_" + (ii + 1).ToString()));
			}
			obstaculo = new Entity(dBase, scene, "obstaculo", cTipoRender.normal, "obstaculo_1");
			splineObstaculo = new cSpline(dBase);
			// This first path is replaced straight away by RecrearSplineObstaculo.
			splineObstaculo.AddPoint(new Vector3(-36, 15, 0), false);
			splineObstaculo.AddPoint(new Vector3(-36, 15, -40), false);
			splineObstaculo.AddPoint(new Vector3(-36, 15, 0), false);
			splineObstaculo.AddPoint(new Vector3(-36, 15, 40), false);
			splineObstaculo.AddPoint(new Vector3(-36, 15, 0), true);
			RecrearSplineObstaculo();

			LoadActualEscenario();

			// Four balls, each told its own index.
			for (int ii = 0; ii < 4; ii++)
			{
				listaBalones.Add(new cBalon(dBase, scene, listaParticulasQueSeDibujanSiempre, soundManager, ii, dBase.random));
			}
			/*CANASTAS*/
			for (int ii = 0; ii < NUM_DIFICULTADES; ii++)
			{
				// One skinned basket per difficulty, all placed at (-55, 0, 0) with the net
				// animation registered and started. Basket 0 is then made active, and
				// DefinirTipoTargetActualParaAvatar chooses the right one when a game starts.
				listaCanastas.Add(new PhyEntity(dBase, scene, "canasta_" + ii.ToString(), cTipoRender.skinned, "canasta_" + (ii + 1).ToString(), PhyEntity.NO_PREFIJO_FISICO));
				listaCanastas[ii].Position = new Vector3(-55, 0, 0);
				listaCanastas[ii].AddAnimationToDictionary("moverred");
				listaCanastas[ii].PasarAAnimacion("moverred");
				
			}
			listaCanastas[0].SetActive(true, new Vector3(-55, 0, 0));
			// Nine targets share one model and each gets its own blink timer.
			for (int ii = 0; ii < 9; ii++)
			{
				listaDianas.Add(new PhyEntity(dBase, scene, "diana", cTipoRender.normal, Entity.NO_TEXTURA, PhyEntity.NO_PREFIJO_FISICO));
				listaTemporizadoresDianasParpadeando.Add(new cTimer());
			}
			texturaDianaActivada = Content.Load<Texture2D>("Texturas/dianaActivada");
			texturaDianaDesactivada = Content.Load<Texture2D>("Texturas/dianaDesactivada");
			texturaDianaParpadeo = Content.Load<Texture2D>("Texturas/dianaParpadeo");
			float distanciaEntreDianas = 9;
			float distanciaLateralEntreDianas = 15;
			float alturaInicial = 13.5f;
			// A 3x3 grid: rows at Y 13.5, 22.5 and 4.5 (13.5 plus or minus 9), columns at Z 0, 15
			// and -15. Each X is random in (-61, -55] and stays fixed for the whole run.
			listaPosicionesDianas.Add(new Vector3(-55 - 6 * (float)dBase.random.NextDouble(), alturaInicial, 0));
			listaPosicionesDianas.Add(new Vector3(-55 - 6 * (float)dBase.random.NextDouble(), alturaInicial + distanciaEntreDianas, 0));
			listaPosicionesDianas.Add(new Vector3(-55 - 6 * (float)dBase.random.NextDouble(), alturaInicial - distanciaEntreDianas, 0));
			listaPosicionesDianas.Add(new Vector3(-55 - 6 * (float)dBase.random.NextDouble(), alturaInicial, distanciaLateralEntreDianas));
			listaPosicionesDianas.Add(new Vector3(-55 - 6 * (float)dBase.random.NextDouble(), alturaInicial + distanciaEntreDianas, distanciaLateralEntreDianas));
			listaPosicionesDianas.Add(new Vector3(-55 - 6 * (float)dBase.random.NextDouble(), alturaInicial - distanciaEntreDianas, distanciaLateralEntreDianas));
			listaPosicionesDianas.Add(new Vector3(-55 - 6 * (float)dBase.random.NextDouble(), alturaInicial, -distanciaLateralEntreDianas));
			listaPosicionesDianas.Add(new Vector3(-55 - 6 * (float)dBase.random.NextDouble(), alturaInicial + distanciaEntreDianas, -distanciaLateralEntreDianas));
			listaPosicionesDianas.Add(new Vector3(-55 - 6 * (float)dBase.random.NextDouble(), alturaInicial - distanciaEntreDianas, -distanciaLateralEntreDianas));

			/*Determinar posiciones de detección para Freestyle, twomin y survivor*/
			posicionDeteccionSuperior = listaCanastas[0].Position + new Vector3(12, 13.5f, 0);
			// With the basket at (-55, 0, 0), the points are (-43, 13.5, 0) and (-43, 10, 0). All
			// baskets share that position, so the same points serve every difficulty.
			posicionDeteccionInferior = listaCanastas[0].Position + new Vector3(12, 10f, 0);

			/*Partículas*/
			listaCoposNieve.Add(new CopoNieve(dBase, listaParticulasNieve));
			// Four emitters each for snow, snow wind, petals, Japan wind, beach wind and cemetery
			// wind, each feeding its scenery's particle list. Nothing here adds to the hospital
			// list.
			listaCoposNieve.Add(new CopoNieve(dBase, listaParticulasNieve));
			listaCoposNieve.Add(new CopoNieve(dBase, listaParticulasNieve));
			listaCoposNieve.Add(new CopoNieve(dBase, listaParticulasNieve));

			listaVientoNieve.Add(new cVientoNieve(dBase, listaParticulasNieve));
			listaVientoNieve.Add(new cVientoNieve(dBase, listaParticulasNieve));
			listaVientoNieve.Add(new cVientoNieve(dBase, listaParticulasNieve));
			listaVientoNieve.Add(new cVientoNieve(dBase, listaParticulasNieve));

			listaHojasJapon.Add(new cPetalosJapon(dBase, listaParticulasJapon));
			listaHojasJapon.Add(new cPetalosJapon(dBase, listaParticulasJapon));
			listaHojasJapon.Add(new cPetalosJapon(dBase, listaParticulasJapon));
			listaHojasJapon.Add(new cPetalosJapon(dBase, listaParticulasJapon));

			listaVientoTierraJapon.Add(new cVientoJapon(dBase, listaParticulasJapon));
			listaVientoTierraJapon.Add(new cVientoJapon(dBase, listaParticulasJapon));
			listaVientoTierraJapon.Add(new cVientoJapon(dBase, listaParticulasJapon));
			listaVientoTierraJapon.Add(new cVientoJapon(dBase, listaParticulasJapon));

			listaVientoPlaya.Add(new cVientoPlaya(dBase, listaParticulasPlaya));
			listaVientoPlaya.Add(new cVientoPlaya(dBase, listaParticulasPlaya));
			listaVientoPlaya.Add(new cVientoPlaya(dBase, listaParticulasPlaya));
			listaVientoPlaya.Add(new cVientoPlaya(dBase, listaParticulasPlaya));

			listaVientoCementerio.Add(new cVientoCementerio(dBase, listaParticulasCementerio));
			listaVientoCementerio.Add(new cVientoCementerio(dBase, listaParticulasCementerio));
			listaVientoCementerio.Add(new cVientoCementerio(dBase, listaParticulasCementerio));
			listaVientoCementerio.Add(new cVientoCementerio(dBase, listaParticulasCementerio));

			lugarParaTirar = new Entity(dBase, scene, "lugarParaTirarMalla", cTipoRender.alphaTestNoCulled, "lugarParaTirar");
			// The marker stays parked until a mode that uses a throwing spot moves it.
			lugarParaTirar.Position = 999999 * Vector3.One;

		}

		private void LoadAvatars()
		{
			// The player avatar gets its own Random instance while the friends share dBase.random.
			// The three friends' starting positions are overwritten every frame by UpdateBasicsB.
			avatarJuego = new cAvatar(dBase, new Random(), scene, soundManager, listaParticulasQueSeDibujanSiempre);

			float altura = 0f;
			listaAmigosAvatar.Add(new cAmigoAvatar(dBase, dBase.random, scene, new Vector3(-48f, altura, 35f), 5f, 0));
			listaAmigosAvatar.Add(new cAmigoAvatar(dBase, dBase.random, scene, new Vector3(-60f, altura, 10f), 5f, 1));
			listaAmigosAvatar.Add(new cAmigoAvatar(dBase, dBase.random, scene, new Vector3(-66f, altura, -15f), 5f, 2));
			avatarMenu = new cAvatarMenu(dBase);
		}

		/// <summary>
		/// Cargar las interfaces de usuario
		/// </summary>
		private void LoadHUD()
		{
			// Builds all 2D layers. Almost every overlay starts fully faded out so it appears only
			// when UpdateHUD or the mode logic fades it in. The three small counters sit in a row
			// at the top, and the game clock is larger and centered.
			marcadorBolasMetidas = new cCypher2D(dBase, new Vector2(170, -710), 18 * Vector2.One, 6);
			marcadorScoreLocal = new cCypher2D(dBase, new Vector2(250, -710), 18 * Vector2.One, 6);
			marcadorScoreGlobal = new cCypher2D(dBase, new Vector2(350, -710), 18 * Vector2.One, 6);
			marcadorTiempoPartida = new cCypher2D(dBase, new Vector2(900, -100), 40 * Vector2.One, 6);
			marcadorTiempoPartida.tipoReposicionado = cCypher2D.cTipoReposicionado.center;

			/*Fuego*/
			fondoFuego = new cObject2D(dBase, "fondoFuego_1", new Vector2(125, -405), new Vector2(100, 100));

			// Nine fire frames, fondoFuego_1 to fondoFuego_9, at indexes 0..8. UpdateBasicsA
			// cycles them.
			for (int ii = 1; ii <= 9; ii++)
			{
				listaTexturasFuego.Add(Content.Load<Texture2D>("Texturas/fondoFuego_" + ii.ToString()));
			}


			/*Fondos 2D*/
			fondoMenu = new cObject2D(dBase, "fondoMenu", new Vector2(512, -384), new Vector2(1024, 768));
			fondoNoSaves = new cObject2D(dBase, "fondoNoSaves", new Vector2(200, -70), new Vector2(256, 32));

			/*Listas de fondos para seleccionar opciones*/
			for (int ii = 0; ii < 7; ii++)
			{
				// Seven option images stacked 50 units apart from Y -200 down, one per
				// cTipoPartida including exit. The menu highlights the one matching the selected
				// mode.
				listaFondosOpcion.Add(new cObject2D(dBase, "fondoOpcion_" + (ii + 1).ToString(), new Vector2(540, -200 - 50 * ii), new Vector2(150, 50)));
			}
			/*Fondos escenarios*/
			for (int ii = 0; ii < listaEscenarios.Count; ii++)
			{
				// One preview per scenery, all starting hidden.
				listaFondosEscenario.Add(new cObject2D(dBase, "fondoEscenario_" + listaNombresEscenarios[ii], new Vector2(250, -320), new Vector2(310, 310)));
				listaFondosEscenario[ii].Fading = 0;
			}
			// Three faces with slide-in paths. Faces 0 and 1 slide from X 1500 to 896 at Y -640
			// and -384. Face 2 slides from X -500 to 128 at Y -384. The repeated middle points
			// hold each face on screen before it slides back out.
			for (int ii = 0; ii < 3; ii++)
			{
				listaCaretos.Add(new cObject2D(dBase, "careto" + (ii + 1).ToString(), 99999 * Vector2.One, new Vector2(400, 400)));
				listaSplinesCaretos.Add(new cSpline(dBase));
				if (ii == 2)
				{
					listaSplinesCaretos[ii].AddPoint2D(new Vector2(-500, -384));
					listaSplinesCaretos[ii].AddPoint2D(new Vector2(128, -384));
					listaSplinesCaretos[ii].AddPoint2D(new Vector2(128, -384));
					listaSplinesCaretos[ii].AddPoint2D(new Vector2(128, -384));
					listaSplinesCaretos[ii].AddPoint2D(new Vector2(128, -384));
					listaSplinesCaretos[ii].AddPoint2D(new Vector2(128, -384));
					listaSplinesCaretos[ii].AddPoint2D(new Vector2(128, -384));
					listaSplinesCaretos[ii].AddPoint2D(new Vector2(-500, -384), true);
				}
				else
				{
					listaSplinesCaretos[ii].AddPoint2D(new Vector2(1500, -640 + 256 * ii));
					listaSplinesCaretos[ii].AddPoint2D(new Vector2(896, -640 + 256 * ii));
					listaSplinesCaretos[ii].AddPoint2D(new Vector2(896, -640 + 256 * ii));
					listaSplinesCaretos[ii].AddPoint2D(new Vector2(896, -640 + 256 * ii));
					listaSplinesCaretos[ii].AddPoint2D(new Vector2(896, -640 + 256 * ii));
					listaSplinesCaretos[ii].AddPoint2D(new Vector2(896, -640 + 256 * ii));
					listaSplinesCaretos[ii].AddPoint2D(new Vector2(896, -640 + 256 * ii));
					listaSplinesCaretos[ii].AddPoint2D(new Vector2(1500, -640 + 256 * ii), true);
				}
			}

			for (int ii = 0; ii < 6; ii++)
			{
				// Six stats backgrounds, fondoStats_0 to fondoStats_5, indexed by the streak.
				listaTexturasStats.Add(Content.Load<Texture2D>("Texturas/fondoStats_" + ii.ToString()));
			}
			fondoMultiplicador = new cObject2D(dBase, "multiplicador1", new Vector2(240, -580), new Vector2(130, 130));
			temporizadorFondoMultiplicador = new cTimer();
			for (int ii = 0; ii < 6; ii++)
			{
				listaTexturasMultiplicador.Add(Content.Load<Texture2D>("Texturas/multiplicador" + (ii + 1).ToString()));
			}
			fondoStats = new cObject2D(dBase, "fondoStats_0", new Vector2(512, -384), new Vector2(1024, 768));
			fondoDificultad = new cObject2D(dBase, "fondoDificultad_1", new Vector2(230, -550), new Vector2(130, 35));
			fondoDificultad.Fading = 0;
			fondoAyuda = new cObject2D(dBase, "fondoAyuda", new Vector2(512, -384), new Vector2(1024, 768));
			fondoAyuda.Fading = 0;
			textoEjesInvertidos = new cTextWriter(dBase);
			textoEjesInvertidos.Position2D = new Vector2(522, -675);
			textoEjesInvertidos.Size = 72;
			textoEjesInvertidos.Fading = 0;
			temporizadorAntesDeCambiarEjesInvertido = new cTimer();
			for (int ii = 0; ii < NUM_MODOSDEJUEGO; ii++)
			{
				// Help images for the six modes at 0..5, then the general one at index 6, which
				// the menu uses.
				listaTexturasAyuda.Add(Content.Load<Texture2D>("Texturas/fondoAyuda" + (ii + 1).ToString()));
			}
			listaTexturasAyuda.Add(Content.Load<Texture2D>("Texturas/fondoAyuda"));

			fondoRanking = new cObject2D(dBase, "fondoRanking", new Vector2(512, -384), new Vector2(1024, 768));
			fondoRanking.Fading = 0;
			fondoPurchase = new cObject2D(dBase, "fondoPurchase", new Vector2(715, -400), new Vector2(130, 130));
			fondoPurchase.Fading = 0;
			for (int ii = 0; ii < NUM_DIFICULTADES; ii++)
			{
				// Difficulty labels at 0..4, matching cDificultad.
				listaTexturasDificultad.Add(Content.Load<Texture2D>("Texturas/fondoDificultad_" + (ii + 1).ToString()));
			}
			fondoPause = new cObject2D(dBase, "fondoPause", new Vector2(512, -384), new Vector2(1024, 768));
			fondoPause.Fading = 0;
			fondoTimeOut = new cObject2D(dBase, "fondoTimeOut", new Vector2(512, -384), new Vector2(512, 512));
			fondoTimeOut.Fading = 0;
			fondoGameOver = new cObject2D(dBase, "fondoGameOver", new Vector2(512, -384), new Vector2(512, 512));
			fondoGameOver.Fading = 0;
			fondoResumen = new cObject2D(dBase, "fondoResumen", new Vector2(512, -384), new Vector2(1024, 768));
			fondoResumen.Fading = 0;
			fondoTiempoExtra = new cObject2D(dBase, "fondoTiempoExtra", new Vector2(800, -300), new Vector2(256, 256));
			fondoTiempoExtra.Fading = 0;
			fondoTirosExtra = new cObject2D(dBase, "fondoTirosExtra", new Vector2(800, -600), new Vector2(256, 256));
			fondoTirosExtra.Fading = 0;
			fondoMoverse = new cObject2D(dBase, "fondoMoverseParaDelante", new Vector2(800, -600), new Vector2(256, 256));
			fondoMoverse.Fading = 0;
			texturaMoverseParaDelante = Content.Load<Texture2D>("Texturas/fondoMoverseParaDelante");
			texturaMoverseParaDetras = Content.Load<Texture2D>("Texturas/fondoMoverseParaDetras");
			fondoEspera = new cObject2D(dBase, "fondoEspera", new Vector2(800, -600), new Vector2(256, 256));
			fondoEspera.Fading = 0;
			fondoInsertGamepad = new cObject2D(dBase, "fondoInsertGamepad", new Vector2(512, -384), new Vector2(1024, 768));
			fondoInsertGamepad.Fading = 0;

			fondoLockedInDemo = new cObject2D(dBase, "fondoLockedInDemo", new Vector2(512, -384), new Vector2(1024, 768));
			fondoLockedInDemo.Fading = 0;

			fondoEresUnGuest = new cObject2D(dBase, "fondoEresUnGuest", new Vector2(512, -384), new Vector2(1024, 768));
			fondoEresUnGuest.Fading = 0;
		}

		/// <summary>
		/// Runs one loading stage per call, so Update returns and Draw shows the new loading text
		/// between stages. The scene loads first because music and the HUD read the scenery lists.
		/// It returns true only on the call after the last stage.
		/// </summary>
		private bool LoadAssets()
		{
			switch (estadosDeCarga)
			{
				case cEstadosDeCarga.scene:
					LoadScene();
					estadosDeCarga = cEstadosDeCarga.music;
					manejadorDeTextoEstadosCarga.Texto = "LOADING... MUSIC";
					break;
				case cEstadosDeCarga.music:
					LoadMusicAndSound();
					estadosDeCarga = cEstadosDeCarga.hud;
					manejadorDeTextoEstadosCarga.Texto = "LOADING... HUD";
					break;
				case cEstadosDeCarga.hud:
					LoadHUD();
					estadosDeCarga = cEstadosDeCarga.avatars;
					manejadorDeTextoEstadosCarga.Texto = "LOADING... AVATARS";
					break;
				case cEstadosDeCarga.avatars:
					LoadAvatars();
					estadosDeCarga = cEstadosDeCarga.finalizado;
					manejadorDeTextoEstadosCarga.Texto = "LOADING FINISHED";
					base.LoadContent();
					break;
				case cEstadosDeCarga.finalizado:
					return true;
			}
			return false;
		}

		/// <summary>
		/// Runs basket, target and obstacle detection on the current ball, then scoring and miss
		/// handling. After that it updates the avatar, computes the live launch velocity, captures
		/// it when the shot button is released, starts a throw when the avatar reports one, and
		/// updates all balls.
		/// </summary>
		private void UpdateAvatar(GameTime gameTime)
		{
			if (estadosJuego != cEstadosJuego.jugando)
			{
				// Outside play the pad reads as neutral, so nothing below reacts to buttons. The
				// previous pad state saved at the end of the frame is then neutral as well.
				gamepadState = gamepadNeutralState;
			}
			if (tipoPartida == cTipoPartida.dianas)
			{
				// In target mode, the ball being within 4 units of the active target sets both
				// flags, so target hits go through the same scoring path as baskets.
				if (!detectorInferiorDetectado && !detectorSuperiorDetectado && Vector3.Distance(listaPosicionesDianas[indiceDianaActivada], listaBalones[indiceBalonActual].Position) < distanciaDeteccionDiana)
				{
					detectorInferiorDetectado = true;
					detectorSuperiorDetectado = true;
				}
			}
			else
			{
				if (tipoPartida == cTipoPartida.obstaculos)
				{
					// Each frame the ball is inside the obstacle radius, there is a 22% chance of
					// face 2 and the ball rebounds.
					if (Vector3.Distance(obstaculo.Position, listaBalones[indiceBalonActual].Position) < escalaObstaculo)
					{
						ActivarCareto(2, 22f);
						listaBalones[indiceBalonActual].Rebotar();
					}
				}
				// The lower point is checked before the upper one, so a ball that reaches both in
				// the same frame counts as coming from below.
				if (!detectorInferiorDetectado && Vector3.Distance(posicionDeteccionInferior, listaBalones[indiceBalonActual].Position) < listaDistanciasDeteccionBalon[(int)dificultad])
				{
					detectorInferiorDetectado = true;
				}

				// The ball touched the lower point before the upper one, so this throw cannot
				// score.
				if (detectorInferiorDetectado && !detectorSuperiorDetectado)
				{
					canastaCuantificable = false;
				}
				if (!detectorSuperiorDetectado && Vector3.Distance(posicionDeteccionSuperior, listaBalones[indiceBalonActual].Position) < listaDistanciasDeteccionBalon[(int)dificultad])
				{
					detectorSuperiorDetectado = true;
				}
			}


			// A basket counts once per throw, when both points were reached in order and the throw
			// is still countable.
			if (canastaCuantificable && detectorSuperiorDetectado && detectorInferiorDetectado)
			{
				distanciaUltimaCanasta = (int)(Vector3.Distance(posicionDeteccionSuperior, posicionUltimoLanzamiento) / 2);

				/*Animación de celebracion*/
				for (int ii = 0; ii < listaAmigosAvatar.Count; ii++)
				{
					listaAmigosAvatar[ii].ActivarCelebracion(true);
				}

				detectorSuperiorDetectado = false;
				detectorInferiorDetectado = false;
				// Score is (int)(distance / 10 x (difficulty + 1)) x (streak + 1), at least 1. For
				// example a throw from 50 units gives distance 25; on facil 25 / 10 x 2 = 5, and
				// with a streak of 3 that is 5 x 4 = 20. The streak used is the one before this
				// basket.
				int suma = (int)(distanciaUltimaCanasta / 10.0f * (((int)dificultad) + 1)) * (numCanastasSeguidas + 1);
				if (suma < 1)
				{
					suma = 1;
				}
				highScoreLocal[(int)tipoPartida, (int)dificultad] += suma;
				if (highScoreLocal[(int)tipoPartida, (int)dificultad] > highScoreGlobal[(int)tipoPartida, (int)dificultad])
				{
					highScoreGlobal[(int)tipoPartida, (int)dificultad] = highScoreLocal[(int)tipoPartida, (int)dificultad];
				}
				canastaCuantificable = false;
				numCanastas++;
				// The streak grows only if this basket came from the first throw since the
				// previous one. A miss already resets it, and it is capped at 5.
				if (numVecesLanzadaLaPelotaDesdeLaUltimaCanasta <= 1)
				{
					numCanastasSeguidas++;
				}
				numVecesLanzadaLaPelotaDesdeLaUltimaCanasta = 0;
				if (numCanastasSeguidas > 5)
				{
					numCanastasSeguidas = 5;
				}
				// Called after the streak update so the multiplier and basket sound match the new
				// streak.
				InformarAPartidaDeNuevaCanasta();
				ultimoTiroHaSidoCanasta = true;
			}

			if (tipoPartida == cTipoPartida.dianas)
			{
				// In target mode it is a miss once the avatar can throw again and the ball has
				// fallen 4 below the active target or gone 6 past it in X. The streak resets, and
				// face 1 has a 4% chance once per throw.
				if (!ultimoTiroHaSidoCanasta && avatarJuego.SePuedeLanzarOtra && (listaBalones[indiceBalonActual].Position.Y < listaDianas[indiceDianaActivada].Position.Y - 4 || listaBalones[indiceBalonActual].Position.X < listaDianas[indiceDianaActivada].Position.X - 6))
				{
					numVecesLanzadaLaPelotaDesdeLaUltimaCanasta = 0;
					numCanastasSeguidas = 0;
					if (seHaTiradoAlMenosUnaVezEstaPartida)
					{
						ActivarCareto(1, 4f);
						seHaTiradoAlMenosUnaVezEstaPartida = false;
					}
				}
			}
			else
			{
				if (!ultimoTiroHaSidoCanasta && avatarJuego.SePuedeLanzarOtra)
				{
					// For baskets, the ball dropping below the lower point or going 6 past it in X
					// counts as a miss while a new throw is possible.
					if (listaBalones[indiceBalonActual].Position.Y < posicionDeteccionInferior.Y || listaBalones[indiceBalonActual].Position.X < posicionDeteccionInferior.X - 6)
					{
						numVecesLanzadaLaPelotaDesdeLaUltimaCanasta = 0;
						numCanastasSeguidas = 0;
						if (seHaTiradoAlMenosUnaVezEstaPartida)
						{
							ActivarCareto(1, 4f);
							seHaTiradoAlMenosUnaVezEstaPartida = false;
						}
					}
				}
			}


			ObtenerTargetActualParaAvatar();
			// The avatar only moves and aims after press-start and while playing.
			if (startApretadoEIndiceSeleccionado && estadosJuego == cEstadosJuego.jugando)
			{
				avatarJuego.Update(gameTime, dBase.IndiceJugadorActivo, estadosJuego == cEstadosJuego.jugando, PowerAcumulation, HayQueMoverseOEsperar(), targetParaAvatar, gamepadState, gamepadLastState, manejadorDeTextoDebug, escenarioActualActivado == cNombresEscenarios.hospital, acumulandoPoderPararTirar, dificultad != cDificultad.dificil && dificultad != cDificultad.locura, escenarioActualActivado == cNombresEscenarios.cementerio, dificultad);
			}
			// Launch direction is the avatar's facing plus one unit up, scaled by 2 x power. For
			// example facing (-1, 0, 0) at power 10 gives velocity (-20, 20, 0).
			direccionConAnguloCalculadaEnTiempoReal = avatarJuego.Direction + new Vector3(0, 1, 0);
			velocidadLanzamientoCalculadaEnTiempoReal = 2 * PowerAcumulation * direccionConAnguloCalculadaEnTiempoReal;
			if (!HayQueMoverseOEsperar())
			{
				// The shot fires on the frame X or A is released after being held. In the menu it
				// also fires when power is above 1, which clears any charge left over.
				if (estadosJuego == cEstadosJuego.menu || (gamepadState.Buttons.X == ButtonState.Released && gamepadLastState.Buttons.X == ButtonState.Pressed) || (gamepadState.Buttons.A == ButtonState.Released && gamepadLastState.Buttons.A == ButtonState.Pressed))
				{
					// Only a charged meter captures a throw. Power then drops back to 1 for the
					// next charge.
					if (PowerAcumulation > 1)
					{
						posicionCuandoLanzamiento = avatarJuego.AvatarPosition;
						velocidadCuandoLanzamiento = velocidadLanzamientoCalculadaEnTiempoReal;
						PowerAcumulation = 1;
					}
				}
			}
			// The avatar reports the throw itself, so the shot count, counters and ball launch
			// follow its animation and not the button release.
			if (avatarJuego.BalonLanzado)
			{
				numTirosMaximoEnPartida--;
				numeroVecesLanzadaLaPelotaEnPartidaActual++;
				numVecesLanzadaLaPelotaDesdeLaUltimaCanasta++;
				NuevoTiro(avatarJuego.GetPosicionBalonRespectoAMano(escenarioActualActivado == cNombresEscenarios.hospital), Matrix.Identity);
				sonidoLanzamientoBola.RestartAndPlay();
			}
			// Every ball is updated, not just the current one, so earlier balls keep moving and
			// settling.
			for (int ii = 0; ii < listaBalones.Count; ii++)
			{
				listaBalones[ii].Update(gameTime, avatarJuego.AvatarPosition, avatarJuego.Direction, avatarJuego, escenarioActualActivado == cNombresEscenarios.cementerio);
			}
		}

		private void NuevoTiro(Vector3 position, Matrix orientation)
		{
			// Starts a new throw. Detection state is cleared first, and the next ball in the ring
			// of four is launched with the velocity captured at release. At a streak of 5 the last
			// argument passed to Tirar is true.
			ResetScene();
			posicionUltimoLanzamiento = position;
			indiceBalonActual++;
			if (indiceBalonActual >= listaBalones.Count)
			{
				indiceBalonActual = 0;
			}

			// The ball starts at avatarJuego.posicionParaTirarElBalon; the position argument is
			// only kept as posicionUltimoLanzamiento for the distance score.
			listaBalones[indiceBalonActual].Tirar(avatarJuego, orientation, avatarJuego.posicionParaTirarElBalon, velocidadCuandoLanzamiento, escenarioActualActivado == cNombresEscenarios.cementerio, escenarioActualActivado == cNombresEscenarios.hospital, numCanastasSeguidas >= 5);
			seHaTiradoAlMenosUnaVezEstaPartida = true;
			ultimoTiroHaSidoCanasta = false;
		}

		private void ResetScene()
		{
			// Gives a new throw a clean slate: it may score, and neither detection point has been
			// reached yet.
			ultimoTiroHaSidoCanasta = false;
			canastaCuantificable = true;
			detectorSuperiorDetectado = false;
			detectorInferiorDetectado = false;
		}

		public bool GamepadConnected
		{
			// UpdateHUD uses this only during refrescando, to show the insert-gamepad message.
			get
			{
				if (gamepadState == gamepadNeutralState)
				{
					return true;
				}
				return gamepadState.IsConnected;
			}
		}

		/// <summary>
		/// Runs the menu, pause and summary screens and the overlays that can take over the pad.
		/// Each overlay fades in or out at 2 x elapsed ms. Help (Y), ranking (B) and the store set
		/// alienar, which skips the state switch for that frame. The cooldown timer is advanced
		/// last so one press is not read twice in the same frame.
		/// </summary>
		private void UpdateHUD(GameTime gameTime)
		{
			float velocidadFadingRapida = 2 * gameTime.ElapsedGameTime.Milliseconds;
			float velocidadFadingMuyRapida = 9 * gameTime.ElapsedGameTime.Milliseconds;
			// The insert-gamepad message shows only in refrescando and only when the pad is
			// disconnected.
			if (GamepadConnected || estadosGlobales != cEstadosGlobales.refrescando)
			{
				fondoInsertGamepad.DecrementarFading(2 * gameTime.ElapsedGameTime.Milliseconds);
			}
			else
			{
				fondoInsertGamepad.IncrementarFading(2 * gameTime.ElapsedGameTime.Milliseconds);
			}
			bool alienar = false;
			// Trial players see the purchase badge only on the menu.
			if ((EstamosEnTrialMode() && estadosJuego == cEstadosJuego.menu))
			{
				fondoPurchase.IncrementarFading(2 * gameTime.ElapsedGameTime.Milliseconds);
			}
			else
			{
				fondoPurchase.DecrementarFading(2 * gameTime.ElapsedGameTime.Milliseconds);
			}

			// Store flow, entered only while no guest message is running. Pressing X on the trial
			// menu first sets the guest timer to 1 s. The store opens only if the signed-in gamer
			// at the active player index may buy content, and in that case the timer is cleared
			// again. Otherwise the guest message shows for about a second.
			if (temporizadorEresUnGuest.GetZero())
			{
				bool yaAnhadidoMarketPlace = false;
				if ((EstamosEnTrialMode() && estadosJuego == cEstadosJuego.menu) && gamepadState.Buttons.X == ButtonState.Pressed)
				{
					temporizadorEresUnGuest.ActualTime = 1;
					yaAnhadidoMarketPlace = true;
				}
				// If looking up gamers or opening the store throws, the sign-in screen is shown
				// instead.
				try
				{
					if (EstamosEnTrialMode() && !Guide.IsVisible)
					{
						if (yaAnhadidoMarketPlace)
						{
							bool variableActual = false;
							int indiceJugadorActual = -1;
							// Finds the signed-in gamer whose PlayerIndex matches the active
							// player. indiceJugadorActual stays -1 if there is none.
							for (int ii = 0; ii < Gamer.SignedInGamers.Count; ii++)
							{
								if (Gamer.SignedInGamers[ii].PlayerIndex == dBase.IndiceJugadorActivo)
								{
									indiceJugadorActual = ii;
									variableActual = true;
								}
							}
							if (indiceJugadorActual != -1)
							{
								if (variableActual && Gamer.SignedInGamers.Count > 0 && Gamer.SignedInGamers[indiceJugadorActual].Privileges.AllowPurchaseContent)
								{
									Guide.ShowMarketplace(dBase.IndiceJugadorActivo);
									alienar = true;
									// The store takes the input, so this frame's pad reads as
									// neutral.
									gamepadState = gamepadNeutralState;
									temporizadorEresUnGuest.ActualTime = 0;
								}
							}
						}
					}
				}
				catch
				{
					Guide.ShowSignIn(1, true);
				}
			}
			if (gamepadState.Buttons.Y == ButtonState.Pressed)
			{
				gamepadState = gamepadNeutralState;
				alienar = true;
				fondoAyuda.IncrementarFading(2 * gameTime.ElapsedGameTime.Milliseconds);
			}
			else
			{
				fondoAyuda.DecrementarFading(2 * gameTime.ElapsedGameTime.Milliseconds);
			}
			if (gamepadState.Buttons.B == ButtonState.Pressed)
			{
				// While B is held, ranking shows. Left or right moves one page per cooldown and
				// wraps over the six modes, for example page 0 to the left becomes page 5.
				if (temporizadorEntreAccionesDeMenus.GetZero())
				{
					if (gamepadState.ThumbSticks.Left.X > 0 || gamepadState.ThumbSticks.Right.X > 0 || gamepadState.DPad.Right == ButtonState.Pressed)
					{
						sonidoCambioSeleccion.RestartAndPlay();
						temporizadorEntreAccionesDeMenus.ActualTime = tiempoEntreAccionesDeMenus;
						indicePaginaEstadisticasEnBaseAModoDeJuego++;
					}
					else if (gamepadState.ThumbSticks.Left.X < 0 || gamepadState.ThumbSticks.Right.X < 0 || gamepadState.DPad.Left == ButtonState.Pressed)
					{
						sonidoCambioSeleccion.RestartAndPlay();
						temporizadorEntreAccionesDeMenus.ActualTime = tiempoEntreAccionesDeMenus;
						indicePaginaEstadisticasEnBaseAModoDeJuego--;
					}
					// The ranking pages wrap over all the game modes.
					if (indicePaginaEstadisticasEnBaseAModoDeJuego > NUM_MODOSDEJUEGO - 1)
					{
						indicePaginaEstadisticasEnBaseAModoDeJuego = 0;
					}
					if (indicePaginaEstadisticasEnBaseAModoDeJuego < 0)
					{
						indicePaginaEstadisticasEnBaseAModoDeJuego = NUM_MODOSDEJUEGO - 1;
					}
				}
				gamepadState = gamepadNeutralState;
				alienar = true;
				fondoRanking.IncrementarFading(2 * gameTime.ElapsedGameTime.Milliseconds);
			}
			else
			{
				fondoRanking.DecrementarFading(2 * gameTime.ElapsedGameTime.Milliseconds);
			}

			if (!alienar)
			{
				switch (estadosJuego)
				{
					case cEstadosJuego.menu:
						fondoDificultad.IncrementarFading(velocidadFadingRapida);
						fondoPause.DecrementarFading(velocidadFadingMuyRapida);
						fondoResumen.DecrementarFading(velocidadFadingRapida);
						fondoStats.DecrementarFading(velocidadFadingRapida);
						marcadorBolasMetidas.DecrementarFading(velocidadFadingRapida);
						marcadorScoreLocal.DecrementarFading(velocidadFadingRapida);
						marcadorScoreGlobal.DecrementarFading(velocidadFadingRapida);
						marcadorTiempoPartida.DecrementarFading(velocidadFadingRapida);
						fondoMenu.IncrementarFading(velocidadFadingRapida);
						// Menu controls work only once the menu has fully faded in. Each time it
						// is fully shown, the avatar is put back at its starting position.
						if (fondoMenu.Fading >= fondoMenu.MaxFading)
						{
							avatarJuego.ResetAvatarPosition();
							for (int ii = 0; ii < listaFondosOpcion.Count; ii++)
							{
								if (((int)tipoPartida) == ii)
								{
									// The selected option is shown fully opaque and the others at
									// 40%.
									listaFondosOpcion[ii].MaxFading = 1f;
								}
								else
								{
									listaFondosOpcion[ii].MaxFading = 0.4f;
								}
								listaFondosOpcion[ii].IncrementarFading(velocidadFadingRapida);
							}
							for (int ii = 0; ii < listaFondosEscenario.Count; ii++)
							{
								if (((int)escenarioActualActivado) != ii)
								{
									listaFondosEscenario[ii].DecrementarFading(gameTime.ElapsedGameTime.Milliseconds);
								}
								else
								{
									listaFondosEscenario[ii].IncrementarFading(velocidadFadingRapida);
								}
							}
							if (temporizadorEntreAccionesDeMenus.GetZero())
							{
								// Up selects the previous option and down the next, and the ends
								// wrap: up from freeStyle gives exit, and down from exit gives
								// freeStyle.
								if (gamepadState.ThumbSticks.Left.Y > 0 || gamepadState.ThumbSticks.Right.Y > 0 || gamepadState.DPad.Up == ButtonState.Pressed)
								{
									sonidoCambioSeleccion.RestartAndPlay();
									temporizadorEntreAccionesDeMenus.ActualTime = tiempoEntreAccionesDeMenus;
									tipoPartida--;
								}
								else if (gamepadState.ThumbSticks.Left.Y < 0 || gamepadState.ThumbSticks.Right.Y < 0 || gamepadState.DPad.Down == ButtonState.Pressed)
								{
									sonidoCambioSeleccion.RestartAndPlay();
									temporizadorEntreAccionesDeMenus.ActualTime = tiempoEntreAccionesDeMenus;
									tipoPartida++;
								}
								if (((int)tipoPartida) > 6)
								{
									tipoPartida = cTipoPartida.freeStyle;
								}
								if (((int)tipoPartida) < 0)
								{
									tipoPartida = cTipoPartida.exit;
								}


								// Shoulders or D-pad left and right change difficulty, wrapping
								// over 0..4; for example locura plus one becomes muyFacil.
								if (gamepadState.Buttons.RightShoulder == ButtonState.Pressed || gamepadState.DPad.Right == ButtonState.Pressed)
								{
									sonidoCambioSeleccion.RestartAndPlay();
									temporizadorEntreAccionesDeMenus.ActualTime = tiempoEntreAccionesDeMenus;
									dificultad++;
								}
								else if (gamepadState.Buttons.LeftShoulder == ButtonState.Pressed || gamepadState.DPad.Left == ButtonState.Pressed)
								{
									sonidoCambioSeleccion.RestartAndPlay();
									temporizadorEntreAccionesDeMenus.ActualTime = tiempoEntreAccionesDeMenus;
									dificultad--;
								}
								if (((int)dificultad) > 4)
								{
									dificultad = cDificultad.muyFacil;
								}
								if (((int)dificultad) < 0)
								{
									dificultad = cDificultad.locura;
								}
								// The difficulty label follows the selection on every frame the
								// menu handles input.
								fondoDificultad.Texture = listaTexturasDificultad[(int)dificultad];
								bool cambiado = false;
								// Triggers step through the sceneries, and the scenery is reloaded
								// only when it changed.
								if (gamepadState.Triggers.Right > 0)
								{
									sonidoCambioSeleccion.RestartAndPlay();
									cambiado = true;
									temporizadorEntreAccionesDeMenus.ActualTime = tiempoEntreAccionesDeMenus;
									IncrementarIndiceEscenario();
								}
								else if (gamepadState.Triggers.Left > 0)
								{
									sonidoCambioSeleccion.RestartAndPlay();
									cambiado = true;
									temporizadorEntreAccionesDeMenus.ActualTime = tiempoEntreAccionesDeMenus;
									DecrementarIndiceEscenario();
								}
								if (cambiado)
								{
									LoadActualEscenario();
								}
							}

							if (temporizadorEntreAccionesDeMenus.GetZero())
							{
								// Start or A begins the selected mode, after the menu cooldown. In
								// trial mode only freestyle, obstacles and exit can start; any
								// other choice shows the locked message instead.
								if (gamepadState.Buttons.Start == ButtonState.Pressed || gamepadState.Buttons.A == ButtonState.Pressed)
								{
									temporizadorEspera.ActualTime = 1;

									gamepadState = gamepadNeutralState;
									temporizadorEntreAccionesDeMenus.ActualTime = tiempoEntreAccionesDeMenus;

									if (EstamosEnTrialMode() && tipoPartida != cTipoPartida.freeStyle && tipoPartida != cTipoPartida.obstaculos && tipoPartida != cTipoPartida.exit)
									{
										temporizadorActivarMensajeLockedInTrial.ActualTime = 1;
									}
									else
									{
										ActivarPartidaActual();
										estadosJuego = cEstadosJuego.jugando;
									}
								}
							}
						}
						break;
					case cEstadosJuego.jugando:
						fondoDificultad.DecrementarFading(velocidadFadingRapida);
						fondoPause.DecrementarFading(velocidadFadingMuyRapida);
						fondoResumen.DecrementarFading(velocidadFadingRapida);
						fondoStats.IncrementarFading(velocidadFadingRapida);
						marcadorBolasMetidas.IncrementarFading(velocidadFadingRapida);
						marcadorScoreLocal.IncrementarFading(velocidadFadingRapida);
						marcadorScoreGlobal.IncrementarFading(velocidadFadingRapida);
						marcadorTiempoPartida.IncrementarFading(velocidadFadingRapida);
						fondoMenu.DecrementarFading(velocidadFadingRapida);
						for (int ii = 0; ii < listaFondosOpcion.Count; ii++)
						{
							listaFondosOpcion[ii].DecrementarFading(velocidadFadingRapida);
						}
						for (int ii = 0; ii < listaFondosEscenario.Count; ii++)
						{
							listaFondosEscenario[ii].DecrementarFading(velocidadFadingRapida);
						}
						// Play pauses on Back or Start after the cooldown, or at once if the
						// system guide opens.
						if (Guide.IsVisible || (temporizadorEntreAccionesDeMenus.GetZero() && (gamepadState.Buttons.Back == ButtonState.Pressed || gamepadState.Buttons.Start == ButtonState.Pressed)))
						{
							sonidoInicioDePartida.RestartAndPlay();
							temporizadorEntreAccionesDeMenus.ActualTime = tiempoEntreAccionesDeMenus;
							estadosJuego = cEstadosJuego.pausado;
						}
						// Modes advance only while playing, so the clock stops during pause and
						// the summary.
						GestionarPartidas(gameTime);
						break;
					case cEstadosJuego.pausado:
						fondoDificultad.DecrementarFading(velocidadFadingRapida);
						fondoPause.IncrementarFading(velocidadFadingMuyRapida);
						fondoResumen.DecrementarFading(velocidadFadingRapida);
						fondoStats.DecrementarFading(velocidadFadingRapida);
						marcadorBolasMetidas.DecrementarFading(velocidadFadingRapida);
						marcadorScoreLocal.DecrementarFading(velocidadFadingRapida);
						marcadorScoreGlobal.DecrementarFading(velocidadFadingRapida);
						marcadorTiempoPartida.DecrementarFading(velocidadFadingRapida);
						fondoMenu.DecrementarFading(velocidadFadingRapida);
						for (int ii = 0; ii < listaFondosOpcion.Count; ii++)
						{
							listaFondosOpcion[ii].DecrementarFading(velocidadFadingRapida);
						}
						for (int ii = 0; ii < listaFondosEscenario.Count; ii++)
						{
							listaFondosEscenario[ii].DecrementarFading(velocidadFadingRapida);
						}
						// Pause input is ignored while the guide is open.
						if (!Guide.IsVisible)
						{
							// A resumes play. The 0.5 s forced neutral pad stops the same press
							// from charging a shot.
							if (temporizadorEntreAccionesDeMenus.GetZero() && gamepadState.Buttons.A == ButtonState.Pressed)
							{
								temporizadorEspera.ActualTime = 1;

								gamepadState = gamepadNeutralState;
								sonidoInicioDePartida.RestartAndPlay();
								temporizadorEntreAccionesDeMenus.ActualTime = tiempoEntreAccionesDeMenus;
								gamepadState = gamepadNeutralState;
								temporizadorGamepadNeutroForzado.ActualTime = 0.5f;
								estadosJuego = cEstadosJuego.jugando;
							}
							// X quits the game from pause: scores are saved and the summary opens.
							// The state check skips this if A already resumed play this frame.
							if (temporizadorEntreAccionesDeMenus.GetZero() && estadosJuego == cEstadosJuego.pausado && gamepadState.Buttons.X == ButtonState.Pressed)
							{
								sonidoInicioDePartida.RestartAndPlay();
								temporizadorEntreAccionesDeMenus.ActualTime = tiempoEntreAccionesDeMenus;
								gamepadState = gamepadNeutralState;
								temporizadorGamepadNeutroForzado.ActualTime = 0.5f;
								SaveHighscores();
								estadosJuego = cEstadosJuego.resumen;
							}
						}
						break;
					case cEstadosJuego.resumen:
						fondoDificultad.DecrementarFading(velocidadFadingRapida);
						fondoPause.DecrementarFading(velocidadFadingMuyRapida);
						fondoResumen.IncrementarFading(velocidadFadingRapida);
						fondoStats.DecrementarFading(velocidadFadingRapida);
						marcadorBolasMetidas.DecrementarFading(velocidadFadingRapida);
						marcadorScoreLocal.DecrementarFading(velocidadFadingRapida);
						marcadorScoreGlobal.DecrementarFading(velocidadFadingRapida);
						marcadorTiempoPartida.DecrementarFading(velocidadFadingRapida);
						fondoMenu.DecrementarFading(velocidadFadingRapida);
						for (int ii = 0; ii < listaFondosOpcion.Count; ii++)
						{
							listaFondosOpcion[ii].DecrementarFading(velocidadFadingRapida);
						}
						for (int ii = 0; ii < listaFondosEscenario.Count; ii++)
						{
							listaFondosEscenario[ii].DecrementarFading(velocidadFadingRapida);
						}
						// A on the summary goes back to the menu.
						if (temporizadorEntreAccionesDeMenus.GetZero())
						{
							if (gamepadState.Buttons.A == ButtonState.Pressed)
							{
								temporizadorEspera.ActualTime = 1;
								gamepadState = gamepadNeutralState;
								sonidoInicioDePartida.RestartAndPlay();
								temporizadorEntreAccionesDeMenus.ActualTime = tiempoEntreAccionesDeMenus;
								estadosJuego = cEstadosJuego.menu;
							}
						}
						break;
				}
			}
			// The locked and guest messages, and their timers, only run in trial mode.
			if (EstamosEnTrialMode())
			{
				if (!temporizadorActivarMensajeLockedInTrial.GetZero())
				{
					fondoLockedInDemo.IncrementarFading(2 * gameTime.ElapsedGameTime.Milliseconds);
				}
				else
				{
					fondoLockedInDemo.DecrementarFading(2 * gameTime.ElapsedGameTime.Milliseconds);
				}
				temporizadorActivarMensajeLockedInTrial.Update(gameTime);
				if (!temporizadorEresUnGuest.GetZero())
				{
					fondoEresUnGuest.IncrementarFading(2 * gameTime.ElapsedGameTime.Milliseconds);
				}
				else
				{
					fondoEresUnGuest.DecrementarFading(2 * gameTime.ElapsedGameTime.Milliseconds);
				}
				temporizadorEresUnGuest.Update(gameTime);
			}
			temporizadorEntreAccionesDeMenus.Update(gameTime);
		}

		private void IncrementarIndiceEscenario()
		{
			// In trial mode only beach, snow and city can be chosen, cycling in that order; any
			// other scenery goes back to the beach. Otherwise the index goes up through 0..5 and
			// wraps, for example japon (5) to playa (0).
			if (EstamosEnTrialMode())
			{
				if (escenarioActualActivado == cNombresEscenarios.playa)
				{
					escenarioActualActivado = cNombresEscenarios.nieve;
				}
				else if (escenarioActualActivado == cNombresEscenarios.nieve)
				{
					escenarioActualActivado = cNombresEscenarios.ciudad;
				}
				else if (escenarioActualActivado == cNombresEscenarios.ciudad)
				{
					escenarioActualActivado = cNombresEscenarios.playa;
				}
				else
				{
					escenarioActualActivado = cNombresEscenarios.playa;
				}
				return;
			}

			int iActual = ((int)escenarioActualActivado) + 1;
			if (iActual > 5)
			{
				iActual = 0;
			}
			escenarioActualActivado = (cNombresEscenarios)iActual;
		}

		private void DecrementarIndiceEscenario()
		{
			// Reverse of IncrementarIndiceEscenario. In trial mode it cycles city, snow, beach,
			// and otherwise it wraps playa (0) to japon (5).
			if (EstamosEnTrialMode())
			{
				if (escenarioActualActivado == cNombresEscenarios.nieve)
				{
					escenarioActualActivado = cNombresEscenarios.playa;
				}
				else if (escenarioActualActivado == cNombresEscenarios.ciudad)
				{
					escenarioActualActivado = cNombresEscenarios.nieve;
				}
				else if (escenarioActualActivado == cNombresEscenarios.playa)
				{
					escenarioActualActivado = cNombresEscenarios.ciudad;
				}
				else
				{
					escenarioActualActivado = cNombresEscenarios.playa;
				}
				return;
			}
			int iActual = ((int)escenarioActualActivado) - 1;
			if (iActual < 0)
			{
				iActual = 5;
			}
			escenarioActualActivado = (cNombresEscenarios)iActual;
		}

		private bool EstamosEnTrialMode()
		{
			// Reads the platform's trial flag each call, so a purchase during the run takes effect
			// straight away.
			return Guide.IsTrialMode;
		}

		private void UpdateResumen(GameTime gameTime)
		{
			// The summary text is rebuilt each frame it is visible. The success ratio is 100 x
			// baskets / shots, for example 3 of 12 gives 25, and it stays 0 when no ball was
			// thrown.
			if (fondoResumen.Fading > 0)
			{
				float ratio = 0f;
				if (numeroVecesLanzadaLaPelotaEnPartidaActual > 0)
				{
					ratio = 100 * numCanastas / ((float)numeroVecesLanzadaLaPelotaEnPartidaActual);
				}

				manejadorDeTextoResumen.Texto = "You shoot " + numeroVecesLanzadaLaPelotaEnPartidaActual.ToString() + " times.\nYou made " + numCanastas.ToString() + " baskets.\nThe average ratio is " + ratio.ToString() + "%\nThe highest distance is " + distanciaUltimaCanasta.ToString() + "\n\nYour local higscore in " + GetTipoPartidaActualEnString(tipoPartida) + "\nand " + GetDificultadActualEnString(dificultad) + " mode is " + highScoreLocal[(int)tipoPartida, (int)dificultad].ToString() + "\n\nYour global highscore is " + highScoreGlobal[(int)tipoPartida, (int)dificultad].ToString() + "\n";
			}
			manejadorDeTextoResumen.Fading = fondoResumen.Fading;
		}

		private void UpdateHighscores(GameTime gameTime)
		{
			// Appends the ranking page to text that UpdateBasicsA empties earlier in the same
			// UpdateAllAssets pass. Without that clear, the page would pile up every frame it is
			// shown.
			if (fondoRanking.Fading > 0)
			{
				manejadorDeTextoHighscores.Texto += GetTipoPartidaActualEnString((cTipoPartida)indicePaginaEstadisticasEnBaseAModoDeJuego) + "\n\n";
				for (int ii = 0; ii < NUM_DIFICULTADES; ii++)
				{
					manejadorDeTextoHighscores.Texto += "     " + GetDificultadActualEnString((cDificultad)ii) + " = ";
					manejadorDeTextoHighscores.Texto += " LOCAL: " + highScoreLocal[indicePaginaEstadisticasEnBaseAModoDeJuego, ii].ToString();
					manejadorDeTextoHighscores.Texto += "   |   GLOBAL: " + highScoreGlobal[indicePaginaEstadisticasEnBaseAModoDeJuego, ii].ToString() + "\n\n";
				}
			}
			manejadorDeTextoHighscores.Fading = fondoRanking.Fading;
		}

		private void UpdateVibracionMando(GameTime gameTime)
		{
			// While the vibration timer runs, strength rises by ms / 1000, reaching the 0.2 cap
			// after 200 ms. After the timer ends, it falls by ms / 400, taking 80 ms from 0.2 to
			// 0. The result is sent to the active pad every frame.
			if (temporizadorVibracionMando.GetZero())
			{
				factorVibracion -= gameTime.ElapsedGameTime.Milliseconds / 400f;
			}
			else
			{
				factorVibracion += gameTime.ElapsedGameTime.Milliseconds / 1000f;
				temporizadorVibracionMando.Update(gameTime);
			}
			if (factorVibracion > 0.2f)
			{
				factorVibracion = 0.2f;
			}
			if (factorVibracion < 0f)
			{
				factorVibracion = 0f;
			}
			GamePad.SetVibration(dBase.IndiceJugadorActivo, factorVibracion, factorVibracion);
		}

		private void UpdateAllAssets(GameTime gameTime, bool updateInputSate)
		{
			// The order matters. BasicsA reads or neutralizes the pad and clears the overlay
			// texts. The HUD and avatar then consume the pad. BasicsB stores it as last state. The
			// summary and ranking texts are rebuilt after the clear.
			UpdateBasicsA(gameTime, updateInputSate);
			UpdateHUD(gameTime);
			UpdateAvatar(gameTime);
			UpdatePowerIncreaser(gameTime);
			UpdatemanejadorDeTextoEstadisticasDeJuego(gameTime);
			UpdateBasicsB(gameTime);
			UpdateResumen(gameTime);
			UpdateHighscores(gameTime);
			UpdateMusicas();
			UpdateVibracionMando(gameTime);
		}

		/// <summary>
		/// Update your game state here
		/// </summary>
		protected override void Update(GameTime gameTime)
		{
			// Global flow. Each case runs once per frame and moves to the next state when its
			// condition holds. From pidiendoPressStart onwards the full game update also runs, but
			// the pad is read only in refrescando.
			dBase.GameTime = gameTime;
			dBase.Update();
			switch (estadosGlobales)
			{
				case cEstadosGlobales.logoGarvovik:
					// Built here on the first frame, not in LoadContent, so the intro logo and
					// loading text exist before any heavy loading starts.
					temporizadorAntesDePoderQuitarVideoGarvovik = new cTimer();
					videoGarvovik = new cVideo(dBase, "videoIntro", 100, 100f / 4.0f, 100);
					videoGarvovik.Fading = 1f;
					logoGarvovik = new cObject2D(dBase, "logoGarvovik", new Vector2(512, -384), new Vector2(1024, 768));
					logoGarvovik.Fading = 1f;
					fondoPressStart = new cObject2D(dBase, "fondoPressStart", new Vector2(512, -384), new Vector2(1024, 768));
					fondoPressStart.Fading = 1f;
					fondoPressStartParpadeo = new cObject2D(dBase, "fondoPressStart_parpadeo", new Vector2(512, -384), new Vector2(1024, 768));
					fondoPressStart.Fading = 1f;
					manejadorDeTextoEstadosCarga = new cTextWriter(dBase);
					manejadorDeTextoEstadosCarga.Size = 31;
					manejadorDeTextoEstadosCarga.Position2D = new Vector2(100f, -668f);
					manejadorDeTextoEstadosCarga.Fading = 1;
					manejadorDeTextoEstadosCarga.Texto = "LOADING... SCENE";
					// Waits half a second before loading starts.
					temporizadorLogoGarvovik.ActualTime = 0.5f;
					estadosGlobales = cEstadosGlobales.pasandoACargar;
					break;
				case cEstadosGlobales.pasandoACargar:
					if (temporizadorLogoGarvovik.GetZero())
					{
						estadosGlobales = cEstadosGlobales.cargando;
					}
					temporizadorLogoGarvovik.Update(gameTime);
					break;
				case cEstadosGlobales.cargando:
					if (LoadAssets() == true)
					{
						// The video can be skipped only after its first 2 seconds.
						temporizadorAntesDePoderQuitarVideoGarvovik.ActualTime = 2;
						videoGarvovik.Play();
						estadosGlobales = cEstadosGlobales.video;
					}
					break;
				case cEstadosGlobales.video:
					logoGarvovik.DecrementarFading(2 * gameTime.ElapsedGameTime.Milliseconds);
					manejadorDeTextoEstadosCarga.Fading = logoGarvovik.Fading;
					if (temporizadorAntesDePoderQuitarVideoGarvovik.GetZero())
					{
						bool pulsando = false;
						// A, X, Y, B, Start or Back on any of the four pads skips the video.
						for (int ii = 0; ii < 4; ii++)
						{
							if (GamePad.GetState((PlayerIndex)ii).Buttons.A == ButtonState.Pressed)
							{
								pulsando = true;
							}
							if (GamePad.GetState((PlayerIndex)ii).Buttons.X == ButtonState.Pressed)
							{
								pulsando = true;
							}
							if (GamePad.GetState((PlayerIndex)ii).Buttons.Y == ButtonState.Pressed)
							{
								pulsando = true;
							}
							if (GamePad.GetState((PlayerIndex)ii).Buttons.B == ButtonState.Pressed)
							{
								pulsando = true;
							}
							if (GamePad.GetState((PlayerIndex)ii).Buttons.Start == ButtonState.Pressed)
							{
								pulsando = true;
							}
							if (GamePad.GetState((PlayerIndex)ii).Buttons.Back == ButtonState.Pressed)
							{
								pulsando = true;
							}
						}
						if (pulsando)
						{
							videoGarvovik.Stop();
						}
					}
					temporizadorAntesDePoderQuitarVideoGarvovik.Update(gameTime);
					// When the video ends, played through or skipped, the first scenery's music
					// starts and the game waits for press-start.
					if (!videoGarvovik.IsPlaying())
					{
						listaMusicas[0].RestartAndPlay();
						estadosGlobales = cEstadosGlobales.pidiendoPressStart;
					}
					videoGarvovik.Update();
					break;
				case cEstadosGlobales.pidiendoPressStart:
					videoGarvovik.DecrementarFading(2 * gameTime.ElapsedGameTime.Milliseconds);
					logoGarvovik.DecrementarFading(2 * gameTime.ElapsedGameTime.Milliseconds);
					manejadorDeTextoEstadosCarga.Fading = logoGarvovik.Fading;
					// The two press-start images swap every 0.4 s to make a blink.
					if (temporizadorParpadeo.GetZero())
					{
						temporizadorParpadeo.ActualTime = 0.4f;
						if (fondoPressStart.Fading >= 1)
						{
							fondoPressStartParpadeo.Fading = 1;
							fondoPressStart.Fading = 0;
						}
						else
						{
							fondoPressStartParpadeo.Fading = 0;
							fondoPressStart.Fading = 1;
						}
					}
					temporizadorParpadeo.Update(gameTime);
					// Once the logo and video have faded out, the first pad, in index order, that
					// presses Start or A becomes the active player, and the storage prompt opens.
					// Setting ii to 99999 ends the loop so no later pad can override the choice.
					if (logoGarvovik.Fading <= 0 && videoGarvovik.Fading <= 0)
					{
						for (int ii = 0; ii < 4; ii++)
						{
							if (GamePad.GetState((PlayerIndex)ii).Buttons.Start == ButtonState.Pressed || GamePad.GetState((PlayerIndex)ii).Buttons.A == ButtonState.Pressed)
							{
								dBase.IndiceJugadorActivo = (PlayerIndex)ii;
								dBase.StartApretado = true;
								startApretadoEIndiceSeleccionado = true;
								estadosGlobales = cEstadosGlobales.cargarHighscores;
								CargarSaveDevice();
								sonidoInicioDePartida.RestartAndPlay();
								ii = 99999;
							}
						}
					}
					// The world keeps animating behind the intro screens, but with false the pad
					// is not read, so the menu does not react yet.
					UpdateAllAssets(gameTime, false);
					break;
				case cEstadosGlobales.cargarHighscores:
					// Waits for the storage prompt: with no saves it moves on without loading, and
					// once a device is chosen it loads the scores first.
					if (dBase.NoSaves)
					{
						estadosGlobales = cEstadosGlobales.pasandoARefrescando;
					}
					else if (dBase.SaveDeviceSelected)
					{
						CargarHighscores();
						estadosGlobales = cEstadosGlobales.pasandoARefrescando;
					}
					UpdateAllAssets(gameTime, false);
					break;
				case cEstadosGlobales.pasandoARefrescando:
					videoGarvovik.DecrementarFading(2 * gameTime.ElapsedGameTime.Milliseconds);
					logoGarvovik.DecrementarFading(2 * gameTime.ElapsedGameTime.Milliseconds);
					manejadorDeTextoEstadosCarga.Fading = logoGarvovik.Fading;
					fondoPressStart.DecrementarFading(2 * gameTime.ElapsedGameTime.Milliseconds);
					fondoPressStartParpadeo.DecrementarFading(2 * gameTime.ElapsedGameTime.Milliseconds);
					// When every intro layer has faded out, normal play begins and the pad is read
					// from then on.
					if (logoGarvovik.Fading <= 0 && fondoPressStart.Fading <= 0 && fondoPressStartParpadeo.Fading <= 0 && videoGarvovik.Fading <= 0)
					{
						estadosGlobales = cEstadosGlobales.refrescando;
					}
					UpdateAllAssets(gameTime, false);
					break;
				case cEstadosGlobales.refrescando:
					UpdateAllAssets(gameTime, true);
					break;
			}
		}

		private void UpdateMusicas()
		{
			// Restarts the current scenery's track whenever it is not playing. This covers both a
			// scenery change and a track that has ended, and every other track is stopped first.
			if (!listaMusicas[(int)escenarioActualActivado].IsPlaying)
			{
				for (int ii = 0; ii < listaMusicas.Count; ii++)
				{
					listaMusicas[ii].Stop();
				}
				listaMusicas[(int)escenarioActualActivado].RestartAndPlay();
			}
		}

		private bool HayQueMoverseOEsperar()
		{
			// Outside freestyle, the player may charge a shot only within 5 units of the throwing
			// spot; for example 4.9 units away is close enough and 5 is not.
			if (tipoPartida == cTipoPartida.freeStyle)
			{
				return false;
			}
			return Vector3.Distance(lugarParaTirar.Position, avatarJuego.AvatarPosition) >= 5;
		}

		private bool LugarParaTirarDelanteDePersonaje
		{
			// True when the spot has a smaller X than the avatar, which selects the move-forward
			// hint.
			get { return lugarParaTirar.Position.X < avatarJuego.AvatarPosition.X; }
		}

		private void UpdatePowerIncreaser(GameTime gameTime)
		{
			// While X or A is held, the player may shoot and is at the spot, power sweeps between
			// 1 and 27 at elapsed ms / 40 per frame, for example 0.4 per 16 ms frame, reversing at
			// each end. Away from the spot, an error sound plays and a move hint shows for 0.5 s.
			// Releasing the button resets the sweep to rising.
			acumulandoPoderPararTirar = false;
			if (avatarJuego.SePuedeLanzarOtra && ((gamepadState.Buttons.X == ButtonState.Pressed || gamepadState.Buttons.A == ButtonState.Pressed)))
			{
				if (!HayQueMoverseOEsperar())
				{
					acumulandoPoderPararTirar = true;
					PowerAcumulation += direccionSubidaPower * (gameTime.ElapsedGameTime.Milliseconds / 40f);
					if (PowerAcumulation > maxPowerAcumulation)
					{
						direccionSubidaPower = -1;
						PowerAcumulation = maxPowerAcumulation;
					}
					if (PowerAcumulation < 1)
					{
						PowerAcumulation = 1;
						direccionSubidaPower = 1;
					}
					temporizadorVibracionMando.ActualTime = 1f;
				}
				else
				{
					if (!sonidoError.IsPlaying)
					{
						sonidoError.RestartAndPlay();
					}
					if (LugarParaTirarDelanteDePersonaje)
					{
						fondoMoverse.Texture = texturaMoverseParaDelante;
					}
					else
					{
						fondoMoverse.Texture = texturaMoverseParaDetras;
					}
					temporizadorFondoMoverseActivado.ActualTime = 0.5f;
				}
			}
			else
			{
				direccionSubidaPower = 1;
			}
			if (!temporizadorFondoMoverseActivado.GetZero())
			{
				fondoMoverse.IncrementarFading(4 * gameTime.ElapsedGameTime.Milliseconds);
			}
			else
			{
				fondoMoverse.DecrementarFading(2 * gameTime.ElapsedGameTime.Milliseconds);
			}
			temporizadorFondoMoverseActivado.Update(gameTime);
		}

		private void UpdatemanejadorDeTextoEstadisticasDeJuego(GameTime gameTime)
		{
			// Once more than a second has built up, the framerate is taken from the last frame's
			// length alone; for example a 20 ms frame gives 50.
			float elapsedTimeMilliSec = ((float)gameTime.ElapsedGameTime.TotalMilliseconds);
			deltaFPSTime += elapsedTimeMilliSec;
			if (deltaFPSTime > 1000.0f)
			{
				currentFramerate = 1000.0 / elapsedTimeMilliSec;
				deltaFPSTime -= 1000.0f;
			}
			// No mode row exists for exit, so the counters are only refreshed for real modes. The
			// ball counter shows baskets, then b, then shots, for example 3b12.
			if (tipoPartida != cTipoPartida.exit)
			{
				marcadorBolasMetidas.SetValueString(numCanastas.ToString() + "b" + numeroVecesLanzadaLaPelotaEnPartidaActual.ToString());
				marcadorScoreLocal.SetValue(highScoreLocal[(int)tipoPartida, (int)dificultad]);
				marcadorScoreGlobal.SetValue(highScoreGlobal[(int)tipoPartida, (int)dificultad]);
				marcadorTiempoPartida.SetValue((int)temporizadorPartida.ActualTime);
			}
		}

		/// <summary>
		/// Integrar la física con un paso máximo de 1/60 segundos
		/// </summary>
		private void UpdatePhys(GameTime gameTime)
		{
			// Advances the physics by the frame time but never more than 1/60 s. For example a 33
			// ms frame integrates only 0.0167 s, so the simulation slows down rather than taking
			// large, unstable steps.
			float fps = 60f;
			float pasoDeTiempo = gameTime.ElapsedGameTime.Ticks / (float)TimeSpan.TicksPerSecond;
			if (pasoDeTiempo < 1f / fps)
			{
				physicSystem.Integrate(pasoDeTiempo);
			}
			else
			{
				physicSystem.Integrate(1f / fps);
			}
		}

		/// <summary>
		/// First part of each frame: physics, particles, help image, pad input, forced-neutral
		/// rules, basket animations, the inverted-axes option, streak visuals, the fire animation,
		/// the multiplier and the face paths.
		/// </summary>
		private void UpdateBasicsA(GameTime gameTime, bool updateInputSate)
		{
			UpdatePhys(gameTime);
			UpdateParticulas(gameTime);
			manejadorDeTextoResumen.Texto = "";
			manejadorDeTextoHighscores.Texto = "";
			if (estadosJuego == cEstadosJuego.menu)
			{
				// Index 6 is the general help image shown from the menu. In a game, the mode's own
				// image is used.
				fondoAyuda.Texture = listaTexturasAyuda[6];
			}
			else
			{
				switch (tipoPartida)
				{
					case cTipoPartida.freeStyle:
						fondoAyuda.Texture = listaTexturasAyuda[0];
						break;
					case cTipoPartida.twoMinutes:
						fondoAyuda.Texture = listaTexturasAyuda[1];
						break;
					case cTipoPartida.survivor:
						fondoAyuda.Texture = listaTexturasAyuda[2];
						break;
					case cTipoPartida.master:
						fondoAyuda.Texture = listaTexturasAyuda[3];
						break;
					case cTipoPartida.obstaculos:
						fondoAyuda.Texture = listaTexturasAyuda[4];
						break;
					case cTipoPartida.dianas:
						fondoAyuda.Texture = listaTexturasAyuda[5];
						break;
				}
			}
			if (updateInputSate)
			{
				gamepadState = GamePad.GetState(dBase.IndiceJugadorActivo);
			}
			bool forzarGamepadNeutro = false;
			// The pad is neutral while a master game has no shots left, and during the
			// forced-neutral period outside pause.
			if (estadosJuego == cEstadosJuego.jugando && numTirosMaximoEnPartida == 0)
			{
				forzarGamepadNeutro = true;
			}
			if (estadosJuego != cEstadosJuego.pausado && !temporizadorGamepadNeutroForzado.GetZero())
			{
				forzarGamepadNeutro = true;
			}
			temporizadorGamepadNeutroForzado.Update(gameTime);
			if (forzarGamepadNeutro)
			{
				gamepadState = gamepadNeutralState;
			}
			//update de las animaciones de todo

			for (int ii = 0; ii < listaCanastas.Count; ii++)
			{
				// Every basket's animation advances, including inactive ones.
				listaCanastas[ii].UpdateAnimationUntilEnd(gameTime);
			}

			// On the help screen (Y held), D-pad left or right toggles inverted axes every frame it
			// is held, at most once per 0.25 s. The setting is saved with the scores.
			textoEjesInvertidos.Texto = "" + dBase.EjesInvertidos;
			if (temporizadorAntesDeCambiarEjesInvertido.GetZero() && gamepadState.Buttons.Y == ButtonState.Pressed)
			{
				if (gamepadState.DPad.Left == ButtonState.Pressed)
				{
					dBase.EjesInvertidos = !dBase.EjesInvertidos;
					temporizadorAntesDeCambiarEjesInvertido.ActualTime = 0.25f;
				}
				if (gamepadState.DPad.Right == ButtonState.Pressed)
				{
					dBase.EjesInvertidos = !dBase.EjesInvertidos;
					temporizadorAntesDeCambiarEjesInvertido.ActualTime = 0.25f;
				}
			}
			temporizadorAntesDeCambiarEjesInvertido.Update(gameTime);

			// The stats background follows the streak, 0..5.
			fondoStats.Texture = listaTexturasStats[numCanastasSeguidas];
			if (temporizadorFondoFuego.GetZero())
			{
				// A new fire frame every 0.03 s, so the nine frames loop every 0.27 s.
				temporizadorFondoFuego.ActualTime = 0.03f;
				indiceFondoFuego++;
				if (indiceFondoFuego > 8)
				{
					indiceFondoFuego = 0;
				}
				fondoFuego.Texture = listaTexturasFuego[indiceFondoFuego];
			}
			temporizadorFondoFuego.Update(gameTime);
			// Fire shows only at the maximum streak of 5.
			if (numCanastasSeguidas >= 5)
			{
				fondoFuego.IncrementarFading(4 * gameTime.ElapsedGameTime.Milliseconds);
			}
			else
			{
				fondoFuego.DecrementarFading(2 * gameTime.ElapsedGameTime.Milliseconds);
			}
			// The multiplier pops in at 9 x ms while its 1 s timer runs and fades out at 4 x ms
			// afterwards.
			if (temporizadorFondoMultiplicador.GetZero())
			{
				fondoMultiplicador.DecrementarFading(4 * gameTime.ElapsedGameTime.Milliseconds);
			}
			else
			{
				fondoMultiplicador.IncrementarFading(9 * gameTime.ElapsedGameTime.Milliseconds);
			}
			temporizadorFondoMultiplicador.Update(gameTime);
			for (int ii = 0; ii < listaCaretos.Count; ii++)
			{
				// Faces move along their paths at six times real time.
				listaSplinesCaretos[ii].UpdateUntilEnd(6 * gameTime.ElapsedGameTime.Milliseconds);
				listaCaretos[ii].Position = listaSplinesCaretos[ii].GetActualPoint2D();
			}

			temporizadorEspera.Update(gameTime);
		}

		private void ActivarCareto(int ind, float probabilidad)
		{
			// Stops every face sound, then with probabilidad percent chance restarts face ind's
			// path and sound. For example 15 means values 0..14 of Next(0,100) trigger it, 15 out
			// of 100.
			for (int jj = 0; jj < listaSonidosCareto.Count; jj++)
			{
				listaSonidosCareto[jj].Stop();
			}
			if (dBase.random.Next(0, 100) < probabilidad)
			{
				listaSplinesCaretos[ind].Restart();
				listaSonidosCareto[ind].RestartAndPlay();
			}
		}

		private void ActivarMultiplicadorActualPorCanasta()
		{
			// Shows the image and sound for the current streak, with the other basket sounds
			// stopped first. The streak's cap of 5 keeps both indexes valid. A 15% chance of face
			// 0 follows.
			fondoMultiplicador.Texture = listaTexturasMultiplicador[numCanastasSeguidas];
			temporizadorFondoMultiplicador.ActualTime = 1;
			for (int jj = 0; jj < listaSonidosCanasta.Count; jj++)
			{
				listaSonidosCanasta[jj].Stop();
			}
			listaSonidosCanasta[numCanastasSeguidas].RestartAndPlay();

			ActivarCareto(0, 15f);
		}

		private void UpdateBasicsB(GameTime gameTime)
		{
			// Places the three friends for the current scenery and updates them, then the menu
			// avatar. The pad state is stored last so the next frame can detect releases.
			for (int ii = 0; ii < listaAmigosAvatar.Count; ii++)
			{
				switch (escenarioActualActivado)
				{
					case cNombresEscenarios.playa:
					case cNombresEscenarios.nieve:
						{
							float altura = 0f;
							listaAmigosAvatar[0].Position = new Vector3(-48f, altura, 35f);
							listaAmigosAvatar[1].Position = new Vector3(-60f, altura, 10f);
							listaAmigosAvatar[2].Position = new Vector3(-66f, altura, -15f);
						}
						break;
					case cNombresEscenarios.ciudad:
						{
							float altura = 0f;
							listaAmigosAvatar[0].Position = new Vector3(-48f, altura, -35f);
							listaAmigosAvatar[1].Position = new Vector3(-60f, altura, 10f);
							listaAmigosAvatar[2].Position = new Vector3(-66f, altura, -15f);
						}
						break;
					case cNombresEscenarios.hospital:
						{
							float altura = 0f;
							listaAmigosAvatar[0].Position = new Vector3(-66f, altura, 15f);
							listaAmigosAvatar[1].Position = new Vector3(-60f, altura, 10f);
							listaAmigosAvatar[2].Position = new Vector3(-66f, altura, -15f);
						}
						break;
					case cNombresEscenarios.japon:
						{
							float altura = 0f;
							listaAmigosAvatar[0].Position = new Vector3(-48f, altura, 35f);
							listaAmigosAvatar[1].Position = new Vector3(-60f, altura, 10f);
							listaAmigosAvatar[2].Position = new Vector3(-48f, altura, -15f);
						}
						break;
					case cNombresEscenarios.cementerio:
						{
							float altura = 0f;
							listaAmigosAvatar[0].Position = new Vector3(-48f, altura, 35f);
							// In the cemetery one friend is raised 3 units above the ground.
							listaAmigosAvatar[1].Position = new Vector3(-5f, 3, 35f);
							listaAmigosAvatar[2].Position = new Vector3(-5f, altura, -35f);
						}
						break;
				}
				listaAmigosAvatar[ii].Update(gameTime, avatarJuego, listaBalones[indiceBalonActual].Position, escenarioActualActivado == cNombresEscenarios.cementerio);
			}

			// The menu avatar shows when the menu, ranking, help or summary layer is fully
			// visible. Draw skips the 3D world while it is showing.
			bool mostrarAvatarMenu = fondoMenu.Fading >= 1 || fondoRanking.Fading >= 1 || fondoAyuda.Fading >= 1 || fondoResumen.Fading >= 1;
			avatarMenu.Update(gameTime, mostrarAvatarMenu);

			gamepadLastState = gamepadState;
			base.Update(gameTime);
		}

		private string GetDificultadActualEnString(cDificultad dif)
		{
			// Display names for the summary and ranking. Any value outside the enum gives an empty
			// string.
			switch (dif)
			{
				case cDificultad.muyFacil:
					return "Very Easy";
				case cDificultad.facil:
					return "Easy";
				case cDificultad.normal:
					return "Normal";
				case cDificultad.dificil:
					return "Hard";
				case cDificultad.locura:
					return "Impossible";
			}
			return "";
		}

		private string GetTipoPartidaActualEnString(cTipoPartida partida)
		{
			// Display names for the modes. exit, which has no score row, gives an empty string.
			switch (partida)
			{
				case cTipoPartida.freeStyle:
					return "FREESTYLE";
				case cTipoPartida.twoMinutes:
					return "TIME ATACK";
				case cTipoPartida.survivor:
					return "SURVIVOR";
				case cTipoPartida.master:
					return "MASTER";
				case cTipoPartida.obstaculos:
					return "OBSTACLES";
				case cTipoPartida.dianas:
					return "BULL'S EYE";
			}
			return "";
		}

		/// <summary>
		/// Vista de la cámara del avatar
		/// </summary>
		public Matrix CameraView
		{
			get
			{
				// Both camera matrices come straight from the player avatar, which also feeds them
				// to particles, scenery and shadows each frame.
				return avatarJuego.CameraView;
			}
		}

		/// <summary>
		/// Proyección de la cámara del avatar
		/// </summary>
		public Matrix CameraProjection
		{
			get
			{
				return avatarJuego.CameraProjection;
			}
		}

		/// <summary>
		/// UnloadContent will be called once per game and is the place to unload
		/// all content.
		/// </summary>
		protected override void UnloadContent()
		{
			// Unloads the content manager created in the constructor, then lets the base class
			// unload the rest.
			content.Unload();
			base.UnloadContent();
		}

		private float GetRadians(float degree)
		{
			// Degrees to radians: 2 x degrees x pi / 360, for example 90 gives pi / 2.
			return (2 * degree * (float)Math.PI) / (360);
		}

		/// <summary>
		/// Metodo update de la partículas
		/// </summary>
		/// <param name="gameTime"></param>
		private void UpdateParticulas(GameTime gameTime)
		{
			// Every particle list gets the avatar camera and an update each frame, but only the
			// current scenery's lists stay enabled. Each frame the current scenery's emitters then
			// add particles at fixed points, and the fog and sky scale are set for that scenery.
			for (int ii = 0; ii < listaParticulasQueSeDibujanSiempre.Count; ii++)
			{
				listaParticulasQueSeDibujanSiempre[ii].SetCamera(avatarJuego.CameraView, avatarJuego.CameraProjection);
				listaParticulasQueSeDibujanSiempre[ii].Update(gameTime);
				listaParticulasQueSeDibujanSiempre[ii].enabled = true;
			}
			for (int ii = 0; ii < listaParticulasNieve.Count; ii++)
			{
				listaParticulasNieve[ii].SetCamera(avatarJuego.CameraView, avatarJuego.CameraProjection);
				listaParticulasNieve[ii].Update(gameTime);
				listaParticulasNieve[ii].enabled = escenarioActualActivado == cNombresEscenarios.nieve;
			}
			for (int ii = 0; ii < listaParticulasJapon.Count; ii++)
			{
				listaParticulasJapon[ii].SetCamera(avatarJuego.CameraView, avatarJuego.CameraProjection);
				listaParticulasJapon[ii].Update(gameTime);
				listaParticulasJapon[ii].enabled = escenarioActualActivado == cNombresEscenarios.japon;
			}
			for (int ii = 0; ii < listaParticulasPlaya.Count; ii++)
			{
				listaParticulasPlaya[ii].SetCamera(avatarJuego.CameraView, avatarJuego.CameraProjection);
				listaParticulasPlaya[ii].Update(gameTime);
				listaParticulasPlaya[ii].enabled = escenarioActualActivado == cNombresEscenarios.playa;
			}
			for (int ii = 0; ii < listaParticulasCementerio.Count; ii++)
			{
				listaParticulasCementerio[ii].SetCamera(avatarJuego.CameraView, avatarJuego.CameraProjection);
				listaParticulasCementerio[ii].Update(gameTime);
				listaParticulasCementerio[ii].enabled = escenarioActualActivado == cNombresEscenarios.cementerio;
			}
			for (int ii = 0; ii < listaParticulasHospital.Count; ii++)
			{
				listaParticulasHospital[ii].SetCamera(avatarJuego.CameraView, avatarJuego.CameraProjection);
				listaParticulasHospital[ii].Update(gameTime);
				listaParticulasHospital[ii].enabled = escenarioActualActivado == cNombresEscenarios.hospital;
			}

			switch (escenarioActualActivado)
			{
				case cNombresEscenarios.nieve:
					listaCoposNieve[0].AddParticle(new Vector3(-60, 60, 50), Vector3.Zero);
					listaCoposNieve[1].AddParticle(new Vector3(-15, 60, 50), Vector3.Zero);
					listaCoposNieve[2].AddParticle(new Vector3(15, 60, 50), Vector3.Zero);
					listaCoposNieve[3].AddParticle(new Vector3(30, 60, 50), Vector3.Zero);
					listaVientoNieve[0].AddParticle(new Vector3(-60, -10, 30), Vector3.Zero);
					listaVientoNieve[1].AddParticle(new Vector3(-15, -10, 40), Vector3.Zero);
					listaVientoNieve[2].AddParticle(new Vector3(15, -10, 30), Vector3.Zero);
					listaVientoNieve[3].AddParticle(new Vector3(60, -10, 40), Vector3.Zero);

					dBase.FogEnabled = true;
					dBase.FogColor = Color.White.ToVector3();
					dBase.FogStart = 40;
					dBase.FogEnd = 200;
					skyboxDeDia.Scale = Vector3.One;
					skyboxDeDia.Position = -100f * Vector3.Up;
					break;
				case cNombresEscenarios.japon:
					listaHojasJapon[0].AddParticle(new Vector3(-60, 60, 50), Vector3.Zero);
					listaHojasJapon[1].AddParticle(new Vector3(-15, 60, 50), Vector3.Zero);
					listaHojasJapon[2].AddParticle(new Vector3(15, 60, 50), Vector3.Zero);
					listaHojasJapon[3].AddParticle(new Vector3(30, 60, 50), Vector3.Zero);
					listaVientoTierraJapon[0].AddParticle(new Vector3(-60, -10, 30), Vector3.Zero);
					listaVientoTierraJapon[1].AddParticle(new Vector3(-15, -10, 40), Vector3.Zero);
					listaVientoTierraJapon[2].AddParticle(new Vector3(15, -10, 30), Vector3.Zero);
					listaVientoTierraJapon[3].AddParticle(new Vector3(60, -10, 40), Vector3.Zero);

					dBase.FogEnabled = true;
					dBase.FogColor = new Color(172, 118, 49).ToVector3();
					dBase.FogStart = 60;
					dBase.FogEnd = 400;
					skyboxDeDia.Scale = 2.4f * Vector3.One;
					skyboxDeDia.Position = -100f * Vector3.Up;
					break;
				case cNombresEscenarios.playa:
					listaVientoPlaya[0].AddParticle(new Vector3(-60, -12, -30), Vector3.Zero);
					listaVientoPlaya[1].AddParticle(new Vector3(-15, -12, -40), Vector3.Zero);
					listaVientoPlaya[2].AddParticle(new Vector3(15, -12, -30), Vector3.Zero);
					listaVientoPlaya[3].AddParticle(new Vector3(60, -12, -40), Vector3.Zero);
					dBase.FogEnabled = true;
					dBase.FogColor = Color.White.ToVector3();
					dBase.FogStart = 60;
					dBase.FogEnd = 400;
					skyboxDeDia.Scale = 2.4f * Vector3.One;
					skyboxDeDia.Position = -100f * Vector3.Up;
					break;
				case cNombresEscenarios.cementerio:
					listaVientoCementerio[0].AddParticle(new Vector3(-60, -10, 30), Vector3.Zero);
					listaVientoCementerio[1].AddParticle(new Vector3(-15, -10, 40), Vector3.Zero);
					listaVientoCementerio[2].AddParticle(new Vector3(15, -10, 30), Vector3.Zero);
					listaVientoCementerio[3].AddParticle(new Vector3(60, -10, 40), Vector3.Zero);
					dBase.FogEnabled = true;
					dBase.FogColor = Color.Gray.ToVector3();
					dBase.FogStart = 50;
					dBase.FogEnd = 200;
					skyboxDeDia.Scale = 2.4f * Vector3.One;
					skyboxDeDia.Position = -100f * Vector3.Up;
					break;
				case cNombresEscenarios.hospital:
					// Hospital and city have no fog. Their fog values are still reset, and the sky
					// is scaled much larger than in the other sceneries.
					dBase.FogEnabled = false;
					dBase.FogColor = Color.White.ToVector3();
					dBase.FogStart = 60;
					dBase.FogEnd = 400;
					skyboxDeDia.Scale = 400f * Vector3.One;
					skyboxDeDia.Position = -100f * Vector3.Up;
					break;
				case cNombresEscenarios.ciudad:
					dBase.FogEnabled = false;
					dBase.FogColor = Color.White.ToVector3();
					dBase.FogStart = 60;
					dBase.FogEnd = 400;
					skyboxDeDia.Scale = 4f * Vector3.One;
					skyboxDeDia.Position = -100f * Vector3.Up;
					break;
			}
		}

		/// <summary>
		/// Dibujar
		/// </summary>
		protected override void Draw(GameTime gameTime)
		{
			// The back buffer keeps the last frame here, so each frame starts from a clear one.
			GraphicsDevice.Clear(Color.Black);
			// Screens before loading finishes show only the logo and loading text. From
			// press-start on, the world, HUD and menu avatar are drawn, with the intro layers on
			// top so they cover everything while fading out. pasandoACargar and cargarHighscores
			// show only the cleared screen.
			switch (estadosGlobales)
			{
				case cEstadosGlobales.logoGarvovik:
					logoGarvovik.Draw(spriteBatch);
					manejadorDeTextoEstadosCarga.Draw(spriteBatch);
					break;
				case cEstadosGlobales.cargando:
					logoGarvovik.Draw(spriteBatch);
					manejadorDeTextoEstadosCarga.Draw(spriteBatch);
					break;
				case cEstadosGlobales.video:
					videoGarvovik.Draw(spriteBatch);
					logoGarvovik.Draw(spriteBatch);
					manejadorDeTextoEstadosCarga.Draw(spriteBatch);
					break;
				case cEstadosGlobales.pidiendoPressStart:
				case cEstadosGlobales.pasandoARefrescando:
				case cEstadosGlobales.refrescando:
					// The 3D world is skipped while the menu avatar is showing.
					if (!avatarMenu.Showing)
					{
						DrawAssets(gameTime);
					}
					Draw2DAssets();
					avatarMenu.Draw(spriteBatch);
					fondoPressStartParpadeo.Draw(spriteBatch);
					fondoPressStart.Draw(spriteBatch);
					videoGarvovik.Draw(spriteBatch);
					logoGarvovik.Draw(spriteBatch);
					manejadorDeTextoEstadosCarga.Draw(spriteBatch);
					break;
				case cEstadosGlobales.pasandoACargar:
				case cEstadosGlobales.cargarHighscores:
					break;
			}
		}

		private void DrawAssets(GameTime gameTime)
		{
			// Nothing 3D is drawn on the menu. Otherwise components draw first, then shadows are
			// rendered off screen, and the screen is cleared again after that pass. Next come the
			// sceneries, the shadow overlay, the scene entities, the balls, the friends' zombies,
			// the particles and the avatars.
			if (estadosJuego != cEstadosJuego.menu)
			{
				base.Draw(gameTime);
				CalculateShadows();
				graphics.GraphicsDevice.Clear(Color.Black);
				for (int ii = 0; ii < listaEscenarios.Count; ii++)
				{
					listaEscenarios[ii].Draw(gameTime, avatarJuego.CameraView, avatarJuego.CameraProjection);
				}
				DrawShadows();
				for (int ii = 0; ii < listaAmigosAvatar.Count; ii++)
				{
					// While the scene list is drawn, each friend's zombie has drawBloqueado set.
					// The flag is cleared again after the balls, and each zombie is then drawn
					// directly.
					listaAmigosAvatar[ii].zombie.drawBloqueado = true;
				}
				//dibujar partes que si que apliquen sombras
				for (int ii = 0; ii < scene.Count; ii++)
				{
					scene[ii].Draw(gameTime, avatarJuego.CameraView, avatarJuego.CameraProjection);
				}
				for (int ii = 0; ii < listaBalones.Count; ii++)
				{
					listaBalones[ii].DrawAvatar();
				}
				for (int ii = 0; ii < listaAmigosAvatar.Count; ii++)
				{
					listaAmigosAvatar[ii].zombie.drawBloqueado = false;
					listaAmigosAvatar[ii].zombie.Draw(gameTime, avatarJuego.CameraView, avatarJuego.CameraProjection);
				}
				DrawParticulas(gameTime);
				DrawAvatars(gameTime);
			}
		}

		private void DrawParticulas(GameTime gameTime)
		{
			// Always-on particles draw every frame. Only the current scenery's list draws after
			// them, and the city has none.
			for (int ii = 0; ii < listaParticulasQueSeDibujanSiempre.Count; ii++)
			{
				listaParticulasQueSeDibujanSiempre[ii].Draw();
			}
			switch (escenarioActualActivado)
			{
				case cNombresEscenarios.nieve:
					for (int ii = 0; ii < listaParticulasNieve.Count; ii++)
					{
						listaParticulasNieve[ii].Draw();
					}
					break;
				case cNombresEscenarios.japon:
					for (int ii = 0; ii < listaParticulasJapon.Count; ii++)
					{
						listaParticulasJapon[ii].Draw();
					}
					break;
				case cNombresEscenarios.playa:
					for (int ii = 0; ii < listaParticulasPlaya.Count; ii++)
					{
						listaParticulasPlaya[ii].Draw();
					}
					break;
				case cNombresEscenarios.cementerio:
					for (int ii = 0; ii < listaParticulasCementerio.Count; ii++)
					{
						listaParticulasCementerio[ii].Draw();
					}
					break;
				case cNombresEscenarios.hospital:
					for (int ii = 0; ii < listaParticulasHospital.Count; ii++)
					{
						listaParticulasHospital[ii].Draw();
					}
					break;
			}
		}

		private void CalculateShadows()
		{
			// Draws the avatar, friends, balls and baskets into the shadow target, which starts
			// white, flattened onto the ground plane by a shadow matrix. The light direction's X
			// and Z are negated for the projection. The screen target is restored at the end.
			base.GraphicsDevice.SetRenderTarget(shadowRenderTarget);
			graphics.GraphicsDevice.Clear(Color.White);

			Matrix shadow = Matrix.CreateShadow(new Vector3(-dBase.lightDirection.X, dBase.lightDirection.Y, -dBase.lightDirection.Z), plane);
			avatarJuego.GenerateShadow(avatarJuego.CameraView, avatarJuego.CameraProjection, shadow);
			for (int ii = 0; ii < listaAmigosAvatar.Count; ii++)
			{
				listaAmigosAvatar[ii].GenerateShadow(shadow);
			}
			for (int ii = 0; ii < listaBalones.Count; ii++)
			{
				listaBalones[ii].GenerateShadow(avatarJuego.CameraView, avatarJuego.CameraProjection, shadow);
			}
			for (int ii = 0; ii < listaCanastas.Count; ii++)
			{
				listaCanastas[ii].GenerateShadow(avatarJuego.CameraView, avatarJuego.CameraProjection, shadow);
			}
			base.GraphicsDevice.SetRenderTarget(null);
		}

		private void DrawShadows()
		{
			// The shadow image is drawn over the sceneries at 0.4, so the shadows darken the
			// ground without hiding it.
			sombraRTT.Texture = shadowRenderTarget;
			sombraRTT.Fading = 0.4f;
			sombraRTT.DrawRTT(spriteBatch);
		}

		private void DrawAvatars(GameTime gameTime)
		{
			// The player avatar draws first and then each friend, which also receives the player
			// avatar.
			avatarJuego.Draw(spriteBatch);
			for (int ii = 0; ii < listaAmigosAvatar.Count; ii++)
			{
				listaAmigosAvatar[ii].Draw(gameTime, spriteBatch, avatarJuego);
			}
		}

		private void Draw2DAssets()
		{
			// Draws all HUD, menu and overlay layers in a fixed order from HUD counters to system
			// messages. The inverted-axes text takes the help screen's fading, so it shows only
			// with help. The no-saves note appears only while saving is off.
			fondoStats.Draw(spriteBatch);
			fondoFuego.Draw(spriteBatch);
			marcadorBolasMetidas.Draw(spriteBatch);
			marcadorScoreLocal.Draw(spriteBatch);
			marcadorScoreGlobal.Draw(spriteBatch);
			marcadorTiempoPartida.Draw(spriteBatch);
			fondoMultiplicador.Draw(spriteBatch);
			for (int ii = 0; ii < listaCaretos.Count; ii++)
			{
				listaCaretos[ii].Draw(spriteBatch);
			}
			fondoTiempoExtra.Draw(spriteBatch);
			fondoTirosExtra.Draw(spriteBatch);
			fondoMoverse.Draw(spriteBatch);
			fondoEspera.Draw(spriteBatch);
			fondoTimeOut.Draw(spriteBatch);
			fondoGameOver.Draw(spriteBatch);
			fondoPause.Draw(spriteBatch);
			fondoMenu.Draw(spriteBatch);
			fondoPurchase.Draw(spriteBatch);
			for (int ii = 0; ii < listaFondosOpcion.Count; ii++)
			{
				listaFondosOpcion[ii].Draw(spriteBatch);
			}
			for (int ii = 0; ii < listaFondosEscenario.Count; ii++)
			{
				listaFondosEscenario[ii].Draw(spriteBatch);
			}

			fondoDificultad.Draw(spriteBatch);
			fondoResumen.Draw(spriteBatch);
			manejadorDeTextoResumen.Draw(spriteBatch);
			fondoAyuda.Draw(spriteBatch);
			textoEjesInvertidos.Fading = fondoAyuda.Fading;
			textoEjesInvertidos.Draw(spriteBatch);
			fondoRanking.Draw(spriteBatch);
			manejadorDeTextoHighscores.Draw(spriteBatch);
			fondoInsertGamepad.Draw(spriteBatch);
			fondoLockedInDemo.Draw(spriteBatch);
			fondoEresUnGuest.Draw(spriteBatch);
			if (dBase.NoSaves)
			{
				fondoNoSaves.Draw(spriteBatch);
			}

			manejadorDeTextoDebug.Draw(spriteBatch);
		}
    }
}
