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
		public static void SetSupportedLanguages(Language[] languages)
		{
			throw new NotImplementedException();
		}
	}

	public class SaveDeviceEventArgs : EventArgs
	{
	}

	public class FileActionCompletedEventArgs : EventArgs
	{
	}

	public delegate void SaveCompletedEventHandler(object sender, FileActionCompletedEventArgs args);

	public class PlayerSaveDevice : GameComponent
	{
		public event EventHandler<SaveDeviceEventArgs> DeviceSelectorCanceled;
		public event EventHandler<SaveDeviceEventArgs> DeviceDisconnected;
		public event SaveCompletedEventHandler SaveCompleted;
		public event EventHandler<EventArgs> DeviceSelected;

		public PlayerSaveDevice(PlayerIndex player) : base(null)
		{
			throw new NotImplementedException();
		}

		public bool IsReady { get { throw new NotImplementedException(); } }
		public bool IsBusy { get { throw new NotImplementedException(); } }

		public void PromptForDevice()
		{
			throw new NotImplementedException();
		}

		public bool FileExists(string containerName, string fileName)
		{
			throw new NotImplementedException();
		}

		public void Save(string containerName, string fileName, Action<Stream> saveAction)
		{
			throw new NotImplementedException();
		}

		public void Load(string containerName, string fileName, Action<Stream> loadAction)
		{
			throw new NotImplementedException();
		}
	}
}
