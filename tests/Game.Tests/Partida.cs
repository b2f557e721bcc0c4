using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace AvatarStreetBasketball2.Tests
{
	/// <summary>
	/// The game as Program.Main starts it, with the virtual pad plugged in, stepped frame by frame: each
	/// frame pumps SDL's events (as Game.Run does) and runs the game's Update with 1/60 s of game time.
	/// Saves go to a folder of the test's own (XDG_DATA_HOME). Each game starts as a trial copy with the
	/// local profile signed in; a test turns either off itself.
	/// </summary>
	internal sealed class Partida : IDisposable
	{
		private const BindingFlags Campos = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;
		public readonly AvatarBasket juego;
		public readonly string carpetaDatos;
		private readonly object platform;
		private readonly MethodInfo sdlRunLoop;
		private readonly MethodInfo update;
		private TimeSpan total;

		public Partida(string carpetaDatos = null)
		{
			this.carpetaDatos = carpetaDatos ?? Directory.CreateTempSubdirectory("asb2").FullName;
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", this.carpetaDatos);
			Guide.IsTrialMode = true;
			Gamer.LocalProfileSignedIn = true;
			juego = new AvatarBasket();
			VirtualGamePad.Attach();
			platform = typeof(Game).GetField("Platform", Campos).GetValue(juego);
			sdlRunLoop = platform.GetType().GetMethod("SdlRunLoop", Campos);
			update = typeof(AvatarBasket).GetMethod("Update", Campos);
			sdlRunLoop.Invoke(platform, null);
			juego.RunOneFrame();
			// The game's one source of chance, seeded so that each run draws the same spots and targets.
			Base.random = new Random(7);
		}

		public string FicheroDePuntuaciones
		{
			get { return Path.Combine(carpetaDatos, "ASB2Container_0040", "ASB2_0040"); }
		}

		public void Frames(int n)
		{
			for (int ii = 0; ii < n; ii++)
			{
				sdlRunLoop.Invoke(platform, null);
				FrameworkDispatcher.Update();
				TimeSpan paso = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);
				total += paso;
				update.Invoke(juego, new object[] { new GameTime(total, paso) });
			}
		}

		public void Segundos(float segundos)
		{
			Frames((int)(segundos * 60));
		}

		/// <summary>
		/// Holds the button for the frames given, then releases it for one frame.
		/// </summary>
		public void Pulsar(Buttons boton, int frames = 3)
		{
			VirtualGamePad.SetButton(boton, true);
			Frames(frames);
			VirtualGamePad.SetButton(boton, false);
			Frames(1);
		}

		/// <summary>
		/// Presses the button, then waits out the menus' quarter second between actions.
		/// </summary>
		public void Menu(Buttons boton)
		{
			Pulsar(boton, 2);
			Frames(16);
		}

		/// <summary>
		/// Moves the stick or trigger for two frames, then waits out the menus' quarter second.
		/// </summary>
		public void Menu(VirtualGamePad.Axis eje, float valor = 1)
		{
			VirtualGamePad.SetAxis(eje, valor);
			Frames(2);
			VirtualGamePad.SetAxis(eje, 0);
			Frames(16);
		}

		public object this[string campo]
		{
			get { return Leer(juego, campo); }
			set { juego.GetType().GetField(campo, Campos).SetValue(juego, value); }
		}

		public static object Leer(object objeto, string campo)
		{
			FieldInfo field = objeto.GetType().GetField(campo, Campos);
			if (field != null)
				return field.GetValue(objeto);
			return objeto.GetType().GetProperty(campo, Campos).GetValue(objeto);
		}

		public static T Leer<T>(object objeto, string campo)
		{
			return (T)Leer(objeto, campo);
		}

		public T Get<T>(string campo)
		{
			return (T)this[campo];
		}

		public string Estado(string campo)
		{
			return this[campo].ToString();
		}

		public cBase Base
		{
			get { return Get<cBase>("dBase"); }
		}

		/// <summary>
		/// Through the logo, the loading and the intro (skipped with A after its 2 s), Start at "press
		/// start", then on until the menu takes input.
		/// </summary>
		public void HastaElMenu()
		{
			while (Estado("estadosGlobales") != "video")
				Frames(1);
			Segundos(2.1f);
			Pulsar(Buttons.A);
			Segundos(0.6f);
			Pulsar(Buttons.Start);
			while (Estado("estadosGlobales") != "refrescando")
				Frames(1);
			while (Leer<float>(this["fondoMenu"], "Fading") < 1)
				Frames(1);
			Frames(16);
		}

		/// <summary>
		/// From the menu, steps down to the mode's row and starts it with Start (A would also begin a shot).
		/// </summary>
		public void Jugar(int fila)
		{
			for (int ii = 0; ii < fila; ii++)
				Menu(Buttons.DPadDown);
			Menu(Buttons.Start);
		}

		public cAvatar Avatar
		{
			get { return Get<cAvatar>("avatarJuego"); }
		}

		public cBalon BalonActual
		{
			get { return Get<List<cBalon>>("listaBalones")[Get<int>("indiceBalonActual")]; }
		}

		public int Canastas
		{
			get { return Get<int>("numCanastas"); }
		}

		/// <summary>
		/// Holds A for the frames given (the power rises 0.4 a frame), releases it and waits until the
		/// throw has ended and the ball has had time to land.
		/// </summary>
		public void Lanzar(int frames, Buttons boton = Buttons.A)
		{
			Pulsar(boton, frames);
			Frames(150);
		}

		/// <summary>
		/// Outside free play the throwing spot is drawn at random: the test puts it under the avatar, then
		/// throws from there (from the centre of the court, 40 frames of charge drop the ball through the hoop)
		/// until a basket, at most the tries given.
		/// </summary>
		public bool Encestar(int intentos = 1)
		{
			int canastas = Canastas;
			for (int ii = 0; ii < intentos && Canastas == canastas; ii++)
			{
				Get<Entity>("lugarParaTirar").Position = Avatar.AvatarPosition;
				Lanzar(40);
			}
			return Canastas > canastas;
		}

		public void Dispose()
		{
			VirtualGamePad.Detach();
			juego.Dispose();
			// MonoGame keeps one game a process: it shuts OpenAL down with its game and starts it again only if
			// told it is not started, and it leaves the game's GL context queued for deletion by the next
			// game's Run, after SDL has already freed it.
			FieldInfo sonido = typeof(SoundEffect).GetField("_systemState", BindingFlags.NonPublic | BindingFlags.Static);
			sonido.SetValue(null, Enum.Parse(sonido.FieldType, "NotInitialized"));
			((List<IntPtr>)typeof(GraphicsDevice).GetField("_disposeContexts", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
		}
	}
}
