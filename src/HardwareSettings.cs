/*
 * Holds per-experiment hardware options, with defaults taken from the user's stored Settings, plus
 * the shared current-range tables. Settings keeps user preferences and window placement, and loads
 * and saves itself as XML in the settings directory. UpdateFrom copies the three hardware
 * preferences back into it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.IO;
using System.Xml;

namespace QuadSequencer {
	public class HardwareSettings {
		public int Version = 1;

		/// <summary>
		/// These initializers read Program.Settings, so every new instance, including ones created
		/// by XmlSerializer, starts from the user's saved preferences.
		/// </summary>
		public bool DigitalTTL = Program.Settings.DigitalTTL;
		
		public bool FrontPanelLights = Program.Settings.FrontPanelLights;

		// Leaves output at 0V after experiment
		public bool DisarmAtEnd = false;

		// if set, leaves floating and open
		public bool FloatAndOpenAtEnd = true;

		public bool LinearPlate = Program.Settings.LinearPlate;

		[XmlIgnore]
		public static readonly String[] RangeNames = { "2500", "250", "25" };

		/// <summary>
		/// RangeNames, RangeLimit and RangeFormat are parallel arrays indexed by CurrentRangeIndex.
		/// Index 1 means a 250 µA limit shown with one decimal.
		/// </summary>
		[XmlIgnore]
		public static readonly double[] RangeLimit = { 2500.0, 250.0, 25.0 };

		[XmlIgnore]
		public static readonly String[] RangeFormat = { "F0", "F1", "F2" };

		/// <summary>
		/// Each output starts on range index 1.
		/// </summary>
		public int[] CurrentRangeIndex = new int[4] { 1, 1, 1, 1 };
		
		public HardwareSettings() {
		}

		/// <summary>
		/// The copy gets its own range array, filled element by element, so later edits to the
		/// source do not affect it.
		/// </summary>
		public HardwareSettings(HardwareSettings hws) {
			this.DigitalTTL = hws.DigitalTTL;
			this.FrontPanelLights = hws.FrontPanelLights;
			this.DisarmAtEnd = hws.DisarmAtEnd;
			this.FloatAndOpenAtEnd = hws.FloatAndOpenAtEnd;

			this.LinearPlate = hws.LinearPlate;

			for (int i = 0; i < CurrentRangeIndex.Length; i++) {
				CurrentRangeIndex[i] = hws.CurrentRangeIndex[i];
			}
		}
	}

	public class Settings {
		public bool LinearPlate = false;
		public bool DigitalTTL = false;
		public bool FrontPanelLights = true;

		// Window states
		public bool LocationAndSizeValid;
		public Point WindowLocation;
		public Size WindowSize;
		public FormWindowState WindowState;

		public bool ChartWindowOpen;
		public bool ChartLocationAndSizeValid;
		public Point ChartWindowLocation;
		public Size ChartWindowSize;
		public FormWindowState ChartWindowState;

		private static String SettingsFile() {
			String settingsDir = Program.SettingsDirectory();
			if (!System.IO.Directory.Exists(settingsDir)) {
				System.IO.Directory.CreateDirectory(settingsDir);
			}

			return settingsDir + System.IO.Path.DirectorySeparatorChar + "Settings.xml";
		}

		public void UpdateFrom(HardwareSettings hws) {
			this.LinearPlate = hws.LinearPlate;
			this.FrontPanelLights = hws.FrontPanelLights;
			this.DigitalTTL = hws.DigitalTTL;
		}

		/// <summary>
		/// If no file exists, defaults are returned. Read or deserialization errors are not caught
		/// here and reach the caller.
		/// </summary>
		public static Settings LoadOrNew() {
			String filename = SettingsFile();
			if (!File.Exists(filename)) {
				// return default
				return new Settings();
			}
				
			XmlReaderSettings settings = new XmlReaderSettings { IgnoreComments = true, IgnoreWhitespace = true };
			using (XmlReader reader = XmlReader.Create(filename, settings)) {
				XmlSerializer s = new XmlSerializer(typeof(Settings));
				Settings r = (Settings) s.Deserialize(reader);
				reader.Close();
				return r;
			}
		}

		/// <summary>
		/// The directory is created if needed, and the file is overwritten whole.
		/// </summary>
		public void Save() {
			String filename = SettingsFile();
			
			DirectoryInfo dir = new FileInfo(filename).Directory;
			if (!dir.Exists) {
				dir.Create();
			}

			XmlWriterSettings settings = new XmlWriterSettings { Indent = true, NewLineOnAttributes = true };
			using (XmlWriter writer = XmlWriter.Create(filename, settings)) {
				XmlSerializer s = new XmlSerializer(typeof(Settings));
				s.Serialize(writer, this);
				writer.Close();
			}
		}
	}
}
