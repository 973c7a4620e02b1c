using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Ranger {
	/// <summary>
	/// A blob of UTF-8 text header lines, ended by the first empty line, followed by binary data to
	/// the end of the stream.
	/// </summary>
	public abstract class DataBlob {
		protected string[] headers;
		protected byte[] data;

		protected DataBlob(Stream stream) {
			List<string> lines = new List<string>();
			string line;
			// Read byte by byte, so that no binary byte after the headers is buffered away.
			while ((line = ReadLine(stream)) != null && line.Length > 0) {
				lines.Add(line);
			}
			headers = lines.ToArray();

			MemoryStream rest = new MemoryStream();
			stream.CopyTo(rest);
			data = rest.ToArray();
		}

		private static string ReadLine(Stream stream) {
			List<byte> bytes = new List<byte>();
			int b;
			while ((b = stream.ReadByte()) != -1 && b != '\n') {
				bytes.Add((byte)b);
			}
			if (b == -1 && bytes.Count == 0) {
				return null;
			}
			return Encoding.UTF8.GetString(bytes.ToArray()).TrimEnd('\r');
		}
	}
}
