/*
 * Plain stand-in for Aspose.Email's PST storage (the library is not served here, and no served
 * package writes PST). It keeps the store that the callers build: its display name, the folder
 * tree and each folder's messages. Dispose writes them to the file as text: the display name,
 * then each folder's path followed by its messages in MIME form.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Aspose.Email.Mapi;

namespace Aspose.Email.Storage.Pst
{
	public enum FileFormatVersion
	{
		Unicode
	}

	public enum StandardIpmFolder
	{
		Inbox
	}

	public class MessageStore
	{
		internal string DisplayName { get; private set; } = string.Empty;

		public void ChangeDisplayName(string name)
		{
			DisplayName = name;
		}
	}

	public class FolderInfo
	{
		private readonly string path;

		private readonly string name;

		private readonly List<FolderInfo> subFolders = new List<FolderInfo>();

		private readonly List<MapiMessage> messages = new List<MapiMessage>();

		internal FolderInfo(string path, string name)
		{
			this.path = path;
			this.name = name;
		}

		public FolderInfo GetSubFolder(string name)
		{
			return subFolders.Find(folder => folder.name == name);
		}

		public FolderInfo AddSubFolder(string name)
		{
			FolderInfo folder = new FolderInfo(path + name + "/", name);
			subFolders.Add(folder);
			return folder;
		}

		public void AddMessage(MapiMessage message)
		{
			messages.Add(message);
		}

		internal void WriteTo(TextWriter writer)
		{
			writer.Write("Folder: " + path + "\n");
			foreach (MapiMessage message in messages)
			{
				writer.Write("Message:\n" + message.MimeText + "\n");
			}
			foreach (FolderInfo folder in subFolders)
			{
				folder.WriteTo(writer);
			}
		}
	}

	public class PersonalStorage : IDisposable
	{
		private readonly string path;

		private readonly Dictionary<StandardIpmFolder, FolderInfo> predefined = new Dictionary<StandardIpmFolder, FolderInfo>();

		private PersonalStorage(string path)
		{
			this.path = path;
		}

		public MessageStore Store { get; } = new MessageStore();

		public FolderInfo RootFolder { get; } = new FolderInfo("/", string.Empty);

		public static PersonalStorage Create(string path, FileFormatVersion version)
		{
			File.Create(path).Dispose();
			return new PersonalStorage(path);
		}

		/// <summary>
		/// Adds a folder under the root as the store's folder of that type; a store has one of
		/// each type, so a second request for the same type throws.
		/// </summary>
		public FolderInfo CreatePredefinedFolder(string name, StandardIpmFolder type)
		{
			if (predefined.ContainsKey(type))
			{
				throw new InvalidOperationException("The store already has a " + type + " folder.");
			}
			return predefined[type] = RootFolder.AddSubFolder(name);
		}

		public FolderInfo GetPredefinedFolder(StandardIpmFolder type)
		{
			return predefined[type];
		}

		public void Dispose()
		{
			using (StreamWriter writer = new StreamWriter(path))
			{
				writer.Write("Store: " + Store.DisplayName + "\n");
				RootFolder.WriteTo(writer);
			}
		}
	}
}
