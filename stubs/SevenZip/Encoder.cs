// A replacement for the LZMA SDK classes the map upload calls (AutoMapShowScript.GroundAndLzma.cs
// CompressFileLZMA/DecompressFileLZMA), written for this project; the LZMA work itself is handed
// to SharpCompress.

using System;
using System.IO;
using SharpCompress.Compressors.LZMA;

namespace SevenZip.Compression.LZMA
{
	/// <summary>
	/// The SDK's LZMA encoder as the map upload uses it: WriteCoderProperties writes the 5
	/// property bytes, then Code writes the raw LZMA stream of everything left in the input, with
	/// no end marker (the caller stores the length between the two, as the SDK's file format has
	/// it).
	/// </summary>
	public class Encoder
	{
		// Without an end marker, as the SDK's encoder codes unless told otherwise.
		private LzmaEncoderProperties m_encoderProperties = new LzmaEncoderProperties(false);
		private byte[] m_properties;

		public Encoder()
		{
			// The property bytes are those of an encoder made with the same settings as the one
			// Code makes, so what WriteCoderProperties writes is what Code uses.
			LzmaStream probe = new LzmaStream(m_encoderProperties, false, Stream.Null);
			m_properties = probe.Properties;
			probe.Dispose();
		}

		public void WriteCoderProperties(Stream outStream)
		{
			outStream.Write(m_properties, 0, m_properties.Length);
		}

		/// <summary>
		/// Compresses inStream from its position to its end into outStream. inSize and outSize
		/// are not used, as in the SDK; progress, when given, is told the totals at the end.
		/// </summary>
		public void Code(Stream inStream, Stream outStream, long inSize, long outSize, ICodeProgress progress)
		{
			long outStart = outStream.CanSeek ? outStream.Position : 0;
			LzmaStream lzma = new LzmaStream(m_encoderProperties, false, outStream);
			if (!sameBytes(lzma.Properties, m_properties))
			{
				throw new InvalidOperationException("LZMA encoder properties differ from the ones written");
			}
			byte[] buffer = new byte[1 << 16];
			long inProcessed = 0;
			int read;
			while ((read = inStream.Read(buffer, 0, buffer.Length)) > 0)
			{
				lzma.Write(buffer, 0, read);
				inProcessed += read;
			}
			// Disposing writes the end of the range coder's output; outStream stays open.
			lzma.Dispose();
			if (progress != null)
			{
				progress.SetProgress(inProcessed, outStream.CanSeek ? outStream.Position - outStart : -1);
			}
		}

		private static bool sameBytes(byte[] c_a, byte[] c_b)
		{
			if (c_a.Length != c_b.Length)
			{
				return false;
			}
			for (int i = 0; i < c_a.Length; i++)
			{
				if (c_a[i] != c_b[i])
				{
					return false;
				}
			}
			return true;
		}
	}
}
