/*
 * Keeps a most-recent-first list of up to eight file names in an XML file in the settings
 * directory. The list is loaded when the object is built, and each Add saves it immediately.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace QuadSequencer {
	class RecentFiles {
		private const int kLimit = 8;

		private List<String> RecentFilesList;
		
		public List<String> List {
			get { return RecentFilesList; }
		}

		private String Filename() {
			String settingsDir = Program.SettingsDirectory();
			if (!System.IO.Directory.Exists(settingsDir)) {
				System.IO.Directory.CreateDirectory(settingsDir);
			}
			return settingsDir + System.IO.Path.DirectorySeparatorChar + "Recent.xml";
		}

		private void Save() {
			String filename = Filename();
			
			DirectoryInfo dir = new FileInfo(filename).Directory;
			if (!dir.Exists) {
				dir.Create();
			}

			XmlWriterSettings settings = new XmlWriterSettings { Indent = true, NewLineOnAttributes = true };
			using (XmlWriter writer = XmlWriter.Create(filename, settings)) {
				XmlSerializer s = new XmlSerializer(typeof(List<String>));
				s.Serialize(writer, this.RecentFilesList);
				writer.Close();
			}
		}

		/// <summary>
		/// An existing entry with exactly the same string moves to the front instead of being
		/// duplicated. The list is then cut to kLimit entries.
		/// </summary>
		public void Add(String filename) {
			RecentFilesList.Remove(filename);
			RecentFilesList.Insert(0, filename);
			if (RecentFilesList.Count > kLimit) {
				RecentFilesList.RemoveRange(kLimit, RecentFilesList.Count - kLimit);
			}

			Save();
		}

		private void Load() {
			String filename = Filename();
			if (!File.Exists(filename)) {
				this.RecentFilesList = new List<string>();
				return;
			}
				
			// An unreadable or corrupt file yields an empty list. The next Add then overwrites
			// that file.
			try {
				XmlReaderSettings settings = new XmlReaderSettings { IgnoreComments = true, IgnoreWhitespace = true };
				using (XmlReader reader = XmlReader.Create(filename, settings)) {
					XmlSerializer s = new XmlSerializer(typeof(List<String>));
					this.RecentFilesList = (List<String>) s.Deserialize(reader);
					reader.Close();
				}
			} catch {
				this.RecentFilesList = new List<string>();
				// ignore error, can be cleanly recreated
			}
		}

		public RecentFiles() {
			Load();
		}
	}
}
