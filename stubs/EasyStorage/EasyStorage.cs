// Replacement for the EasyStorage library (no registry serves it), written from the game's calls.
using System;
using System.IO;
using Microsoft.Xna.Framework;

namespace EasyStorage
{
	public enum Language
	{
		English,
		Spanish,
		French,
		German,
		Italian,
		Japanese
	}

	public static class EasyStorageSettings
	{
		/// <summary>
		/// Nothing to translate: this machine shows no device selector.
		/// </summary>
		public static void SetSupportedLanguages(Language[] languages)
		{
		}
	}

	public class SaveDeviceEventArgs : EventArgs
	{
	}

	public class FileActionCompletedEventArgs : EventArgs
	{
	}

	public delegate void SaveCompletedEventHandler(object sender, FileActionCompletedEventArgs args);

	/// <summary>
	/// A save device that is this machine's disk: files live in
	/// &lt;local application data&gt;/&lt;container&gt;/&lt;file&gt;, and every action is done at once.
	/// </summary>
	public class PlayerSaveDevice : GameComponent
	{
		private bool selected;

		/// <summary>
		/// Never raised: the disk is picked without asking.
		/// </summary>
		public event EventHandler<SaveDeviceEventArgs> DeviceSelectorCanceled { add { } remove { } }

		/// <summary>
		/// Never raised: the disk does not go away.
		/// </summary>
		public event EventHandler<SaveDeviceEventArgs> DeviceDisconnected { add { } remove { } }

		public event SaveCompletedEventHandler SaveCompleted;
		public event EventHandler<EventArgs> DeviceSelected;

		public PlayerSaveDevice(PlayerIndex player) : base(null)
		{
		}

		/// <summary>
		/// True once PromptForDevice has picked the disk.
		/// </summary>
		public bool IsReady { get { return selected; } }

		/// <summary>
		/// Always false: saves and loads end before they return.
		/// </summary>
		public bool IsBusy { get { return false; } }

		/// <summary>
		/// Picks the disk at once and raises DeviceSelected.
		/// </summary>
		public void PromptForDevice()
		{
			selected = true;
			if (DeviceSelected != null)
				DeviceSelected(this, EventArgs.Empty);
		}

		public bool FileExists(string containerName, string fileName)
		{
			return File.Exists(GetPath(containerName, fileName));
		}

		/// <summary>
		/// Writes the whole file, replacing any older one, then raises SaveCompleted.
		/// </summary>
		public void Save(string containerName, string fileName, Action<Stream> saveAction)
		{
			string path = GetPath(containerName, fileName);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			using (FileStream stream = File.Create(path))
				saveAction(stream);
			if (SaveCompleted != null)
				SaveCompleted(this, new FileActionCompletedEventArgs());
		}

		public void Load(string containerName, string fileName, Action<Stream> loadAction)
		{
			using (FileStream stream = File.OpenRead(GetPath(containerName, fileName)))
				loadAction(stream);
		}

		/// <summary>
		/// Read on every call, so that a change of the folder (XDG_DATA_HOME on Linux) is followed; the folder is
		/// created if missing (else GetFolderPath would answer an empty path).
		/// </summary>
		private static string GetPath(string containerName, string fileName)
		{
			string folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
			return Path.Combine(folder, containerName, fileName);
		}
	}
}
