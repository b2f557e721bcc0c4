// Stand-in for a gamepad plugged into this machine: an SDL2 virtual joystick, mapped as a game controller, in the
// libSDL2 that MonoGame loaded in this process, so that GamePad.GetState(PlayerIndex.One) reads it.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Xna.Framework.Input;

/// <summary>
/// One virtual pad. Attach and detach it on the game's thread (before or after the Game is made), then set buttons,
/// sticks and triggers in MonoGame's terms, from any thread (SDL locks its joysticks for it); the game sees a change
/// once MonoGame's platform has pumped SDL's events (Game.Run does it every frame, before Update).
/// </summary>
public static class VirtualGamePad
{
	/// <summary>The pad's axes, in the order of SDL's axes and of the mapping below.</summary>
	public enum Axis { LeftThumbX, LeftThumbY, RightThumbX, RightThumbY, LeftTrigger, RightTrigger }

	/// <summary>The buttons, in the order of SDL's buttons b0..b14 in the mapping below.</summary>
	private static readonly Buttons[] buttons =
	{
		Buttons.A, Buttons.B, Buttons.X, Buttons.Y, Buttons.Back, Buttons.BigButton, Buttons.Start, Buttons.LeftStick,
		Buttons.RightStick, Buttons.LeftShoulder, Buttons.RightShoulder, Buttons.DPadUp, Buttons.DPadDown,
		Buttons.DPadLeft, Buttons.DPadRight
	};

	private const string Mapping = ",Virtual pad,a:b0,b:b1,x:b2,y:b3,back:b4,guide:b5,start:b6,leftstick:b7,rightstick:b8,"
		+ "leftshoulder:b9,rightshoulder:b10,dpup:b11,dpdown:b12,dpleft:b13,dpright:b14,leftx:a0,lefty:a1,rightx:a2,"
		+ "righty:a3,lefttrigger:+a4,righttrigger:+a5,";

	/// <summary>
	/// The library MonoGame 3.8.1 loads (its FuncLoader): the copy the build puts beside the game, else the system's.
	/// Loading the same file again gives the same instance.
	/// </summary>
	private static readonly string beside = Path.Combine(AppContext.BaseDirectory, "runtimes", "linux-x64", "native",
		"libSDL2-2.0.so.0");
	private static readonly IntPtr sdl = NativeLibrary.Load(File.Exists(beside) ? beside : "libSDL2-2.0.so.0");

	private static IntPtr joystick;
	private static int instanceId;

	static VirtualGamePad()
	{
		NativeLibrary.SetDllImportResolver(typeof(VirtualGamePad).Assembly, (name, assembly, path) => sdl);
	}

	/// <summary>
	/// Plugs the pad in. SDL doesn't take a bare virtual joystick for a game controller, so it is attached once to
	/// read its GUID, detached, given a mapping and attached again. Its joystick subsystem is started here if the
	/// game hasn't yet (SDL counts the starts). Triggers are mapped from half an axis, so they rest at 0 as on SDL's
	/// virtual joysticks.
	/// </summary>
	public static void Attach()
	{
		Check(SDL_InitSubSystem(0x200)); // SDL_INIT_JOYSTICK
		SDL_LockJoysticks();
		try
		{
			// Type 0, a bare joystick: no mapping of SDL's own, and all axes rest at 0, on every SDL version.
			int index = Check(SDL_JoystickAttachVirtual(0, 6, buttons.Length, 0));
			JoystickGuid guid = SDL_JoystickGetDeviceGUID(index);
			Check(SDL_JoystickDetachVirtual(index));
			// SDL 2.26 and later put a CRC of the name in bytes 2-3 and match mappings without it (2.0.20: 0 there).
			guid.Low &= ~0xFFFF0000L;
			byte[] text = new byte[33];
			SDL_JoystickGetGUIDString(guid, text, text.Length);
			Check(SDL_GameControllerAddMapping(Encoding.ASCII.GetString(text, 0, 32) + Mapping));
			index = Check(SDL_JoystickAttachVirtual(0, 6, buttons.Length, 0));
			joystick = SDL_JoystickOpen(index);
			instanceId = Check(SDL_JoystickInstanceID(joystick));
		}
		finally
		{
			SDL_UnlockJoysticks();
		}
	}

	/// <summary>Unplugs the pad.</summary>
	public static void Detach()
	{
		SDL_LockJoysticks();
		try
		{
			SDL_JoystickClose(joystick);
			joystick = IntPtr.Zero;
			for (int ii = 0; ii < SDL_NumJoysticks(); ii++)
			{
				if (SDL_JoystickGetDeviceInstanceID(ii) == instanceId)
				{
					Check(SDL_JoystickDetachVirtual(ii));
				}
			}
		}
		finally
		{
			SDL_UnlockJoysticks();
		}
	}

	/// <summary>Presses or releases one button (one of the fifteen above; BigButton is the guide button).</summary>
	public static void SetButton(Buttons button, bool pressed)
	{
		Check(SDL_JoystickSetVirtualButton(joystick, Array.IndexOf(buttons, button), (byte)(pressed ? 1 : 0)));
	}

	/// <summary>
	/// Sets an axis as MonoGame reports it: thumbsticks -1..1 with Y up, triggers 0..1. SDL's Y axes point down, and
	/// MonoGame divides negative values by 32768 and the others by 32767.
	/// </summary>
	public static void SetAxis(Axis axis, float value)
	{
		float sdlValue = axis == Axis.LeftThumbY || axis == Axis.RightThumbY ? -value : value;
		Check(SDL_JoystickSetVirtualAxis(joystick, (int)axis, (short)(sdlValue * (sdlValue < 0 ? 32768 : 32767))));
	}

	private static int Check(int result)
	{
		if (result < 0)
		{
			throw new InvalidOperationException("SDL: " + Marshal.PtrToStringUTF8(SDL_GetError()));
		}
		return result;
	}

	[StructLayout(LayoutKind.Sequential)]
	private struct JoystickGuid
	{
		public long Low, High;
	}

	[DllImport("SDL2")] private static extern int SDL_InitSubSystem(uint flags);
	[DllImport("SDL2")] private static extern void SDL_LockJoysticks();
	[DllImport("SDL2")] private static extern void SDL_UnlockJoysticks();
	[DllImport("SDL2")] private static extern int SDL_NumJoysticks();
	[DllImport("SDL2")] private static extern int SDL_JoystickAttachVirtual(int type, int axes, int buttons, int hats);
	[DllImport("SDL2")] private static extern int SDL_JoystickDetachVirtual(int index);
	[DllImport("SDL2")] private static extern JoystickGuid SDL_JoystickGetDeviceGUID(int index);
	[DllImport("SDL2")] private static extern int SDL_JoystickGetDeviceInstanceID(int index);
	[DllImport("SDL2")] private static extern void SDL_JoystickGetGUIDString(JoystickGuid guid, byte[] text, int size);
	[DllImport("SDL2")] private static extern int SDL_GameControllerAddMapping(string mapping);
	[DllImport("SDL2")] private static extern IntPtr SDL_JoystickOpen(int index);
	[DllImport("SDL2")] private static extern void SDL_JoystickClose(IntPtr joystick);
	[DllImport("SDL2")] private static extern int SDL_JoystickInstanceID(IntPtr joystick);
	[DllImport("SDL2")] private static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);
	[DllImport("SDL2")] private static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
	[DllImport("SDL2")] private static extern IntPtr SDL_GetError();
}
