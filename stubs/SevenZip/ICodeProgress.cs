// A replacement for the LZMA SDK classes the map upload calls (AutoMapShowScript.GroundAndLzma.cs
// CompressFileLZMA/DecompressFileLZMA), written for this project; the LZMA work itself is handed
// to SharpCompress.

namespace SevenZip
{
	/// <summary>
	/// Told how far a coder has got: bytes read from the input and written to the output so far
	/// (-1 where a size is not known).
	/// </summary>
	public interface ICodeProgress
	{
		void SetProgress(long inSize, long outSize);
	}
}
