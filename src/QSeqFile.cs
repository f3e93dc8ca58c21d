/*
 * Stores a sequence document as XML, holding a version number, the QHVS sequence data and the
 * hardware settings. LoadFrom and SaveTo both use XmlSerializer on the whole object.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.Xml;

namespace QuadSequencer {
	[Serializable()]
	public class QSeqFile {
		public int Version = 1;

		public QHVS QHVS;

		public HardwareSettings HWSettings;

		/// <summary>
		/// Errors from opening or parsing the file are not caught and reach the caller.
		/// </summary>
		public static QSeqFile LoadFrom(string filename) {
			XmlReaderSettings settings = new XmlReaderSettings { IgnoreComments = true, IgnoreWhitespace = true };
			using (XmlReader reader = XmlReader.Create(filename, settings)) {
				XmlSerializer s = new XmlSerializer(typeof(QSeqFile));
				QSeqFile r = (QSeqFile) s.Deserialize(reader);
				reader.Close();
				return r;
			}
		}
		
		public void SaveTo(string filename) {
			XmlWriterSettings settings = new XmlWriterSettings { Indent = true, NewLineOnAttributes = true };
			using (XmlWriter writer = XmlWriter.Create(filename, settings)) {
				XmlSerializer s = new XmlSerializer(typeof(QSeqFile));
				s.Serialize(writer, this);
				writer.Close();
			}
		}
	}
}
