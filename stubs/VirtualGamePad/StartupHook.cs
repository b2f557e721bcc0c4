// Stand-in for a player's hands on a gamepad: a .NET startup hook that plugs VirtualGamePad into the game's process
// before Main and plays the script named by VIRTUAL_GAMEPAD_SCRIPT on it.
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using Microsoft.Xna.Framework.Input;

/// <summary>
/// Run by the runtime before Main when the game's runtimeconfig names this assembly in STARTUP_HOOKS. The script has
/// one change a line, "&lt;seconds since attach&gt; &lt;a Buttons name, or a VirtualGamePad.Axis name&gt; &lt;value&gt;"
/// (buttons: 1 pressed, 0 released; axes as MonoGame reports them), in time order; "#" starts a comment.
/// </summary>
internal static class StartupHook
{
	public static void Initialize()
	{
		string script = Environment.GetEnvironmentVariable("VIRTUAL_GAMEPAD_SCRIPT");
		if (string.IsNullOrEmpty(script))
		{
			return;
		}
		string[] lines = File.ReadAllLines(script);
		// Attached here, on the main thread before the game starts SDL: SDL 2.0.20 adds controller mappings without
		// a lock, so a mapping added from another thread could be lost while MonoGame loads its own database.
		VirtualGamePad.Attach();
		Stopwatch clock = Stopwatch.StartNew();
		new Thread(() => Play(lines, clock)) { IsBackground = true, Name = "VirtualGamePad" }.Start();
	}

	private static void Play(string[] lines, Stopwatch clock)
	{
		foreach (string line in lines)
		{
			string[] parts = line.Split('#')[0].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0)
			{
				continue;
			}
			double wait = double.Parse(parts[0], CultureInfo.InvariantCulture) - clock.Elapsed.TotalSeconds;
			if (wait > 0)
			{
				Thread.Sleep(TimeSpan.FromSeconds(wait));
			}
			float value = float.Parse(parts[2], CultureInfo.InvariantCulture);
			if (Enum.TryParse(parts[1], out VirtualGamePad.Axis axis))
			{
				VirtualGamePad.SetAxis(axis, value);
			}
			else
			{
				VirtualGamePad.SetButton(Enum.Parse<Buttons>(parts[1]), value != 0);
			}
		}
	}
}
