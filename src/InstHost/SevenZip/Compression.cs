using System;
using System.IO;
using SharpCompress.Compressors.LZMA;

namespace InstHost
{
	public static class Compression
	{
		/// <summary>
		/// Unpacks data in the LZMA SDK layout: 5 bytes of coder properties, the unpacked size as
		/// 8 bytes little-endian (-1 when unknown, the stream then ends with its end marker), then
		/// the packed stream. An empty array stays empty.
		/// </summary>
		public static byte[] Decompress(byte[] data)
		{
			if (data.Length == 0)
				return data;
			byte[] properties = new byte[5];
			Array.Copy(data, properties, 5);
			long outSize = BitConverter.ToInt64(data, 5);
			using (MemoryStream input = new MemoryStream(data, 13, data.Length - 13))
			using (LzmaStream lzma = new LzmaStream(properties, input, data.Length - 13, outSize))
			using (MemoryStream output = new MemoryStream())
			{
				lzma.CopyTo(output);
				return output.ToArray();
			}
		}
	}

	public static class EmbeddedResources
	{
		/// <summary>
		/// The packed copy of an assembly that the host carries as the manifest resource
		/// "[name].dll.lzma"; an empty array when it carries none.
		/// </summary>
		public static byte[] GetAssemblyData(string name)
		{
			using (Stream stream = typeof(EmbeddedResources).Assembly.GetManifestResourceStream(name + ".dll.lzma"))
			{
				if (stream == null)
					return new byte[0];
				byte[] data = new byte[stream.Length];
				stream.Read(data, 0, data.Length);
				return data;
			}
		}
	}
}
