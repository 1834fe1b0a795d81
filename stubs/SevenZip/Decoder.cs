// A replacement for the LZMA SDK classes the map upload calls (AutoMapShowScript.GroundAndLzma.cs
// CompressFileLZMA/DecompressFileLZMA), written for this project; the LZMA work itself is handed
// to SharpCompress.

using System;
using System.IO;
using SharpCompress.Compressors.LZMA;

namespace SevenZip.Compression.LZMA
{
	/// <summary>
	/// The SDK's LZMA decoder as the map download uses it: SetDecoderProperties takes the 5
	/// property bytes, then Code decodes outSize bytes from the raw LZMA stream that follows.
	/// </summary>
	public class Decoder
	{
		private byte[] m_properties;

		public void SetDecoderProperties(byte[] properties)
		{
			if (properties == null || properties.Length < 5)
			{
				throw new ArgumentException("LZMA properties need 5 bytes");
			}
			m_properties = new byte[5];
			Array.Copy(properties, m_properties, 5);
		}

		/// <summary>
		/// Decodes from inStream's position into outStream until outSize bytes are out (or, with
		/// outSize -1, until the stream's end marker). inSize is not used, as in the SDK (the map
		/// download passes the whole file's length), so bytes after the LZMA data are not looked
		/// at. Bad data throws SharpCompress's DataErrorException.
		/// </summary>
		public void Code(Stream inStream, Stream outStream, long inSize, long outSize, ICodeProgress progress)
		{
			if (m_properties == null)
			{
				throw new InvalidOperationException("SetDecoderProperties was not called");
			}
			long inStart = inStream.CanSeek ? inStream.Position : 0;
			// The compressed size is given as unknown (-1): with a size, SharpCompress refuses
			// input left over after the last byte out, and an empty file's 5 range coder bytes.
			// Not disposed: disposing it would close inStream, which the SDK's decoder leaves open.
			LzmaStream lzma = new LzmaStream(m_properties, inStream, -1, outSize);
			byte[] buffer = new byte[1 << 16];
			long outProcessed = 0;
			int read;
			while ((read = lzma.Read(buffer, 0, buffer.Length)) > 0)
			{
				outStream.Write(buffer, 0, read);
				outProcessed += read;
			}
			if (progress != null)
			{
				progress.SetProgress(inStream.CanSeek ? inStream.Position - inStart : -1, outProcessed);
			}
		}
	}
}
