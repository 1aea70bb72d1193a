// Stand-in for the Unity engine's Application (UnityEngine): a data folder, printed links, blank screenshots.
using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public static class Application
	{
		public static int targetFrameRate = -1;

		public static string persistentDataPath
		{
			get
			{
				// Unity picks this folder per platform from the company and product names; here an
				// environment variable or the user's local application data decides it.
				string path = Environment.GetEnvironmentVariable("QUBES_DATA");
				if (string.IsNullOrEmpty(path))
				{
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Qubes");
				}
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static void OpenURL(string url)
		{
			Console.Out.WriteLine("OpenURL: " + url);
		}

		public static void CaptureScreenshot(string filename)
		{
			// The file is written at once, where Unity writes the rendered frame later, so its
			// file may not exist right after the call.
			File.WriteAllBytes(Path.Combine(persistentDataPath, filename), BlankPng(Screen.width, Screen.height));
		}

		// A white, opaque 8-bit RGB image.
		private static byte[] BlankPng(int width, int height)
		{
			byte[] header = new byte[13];
			BinaryPrimitives.WriteInt32BigEndian(header, width);
			BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
			header[8] = 8;
			header[9] = 2;

			int rowLength = 1 + width * 3;
			byte[] pixels = new byte[rowLength * height];
			for (int i = 0; i < pixels.Length; i++)
			{
				pixels[i] = (i % rowLength == 0) ? (byte)0 : (byte)255;
			}
			MemoryStream compressed = new MemoryStream();
			using (ZLibStream zlib = new ZLibStream(compressed, CompressionLevel.Optimal, true))
			{
				zlib.Write(pixels, 0, pixels.Length);
			}

			MemoryStream png = new MemoryStream();
			png.Write(Texture2D.pngSignature);
			WriteChunk(png, "IHDR", header);
			WriteChunk(png, "IDAT", compressed.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		// Length, type, data, and the CRC-32 of type and data.
		private static void WriteChunk(Stream stream, string type, byte[] data)
		{
			byte[] chunk = new byte[12 + data.Length];
			BinaryPrimitives.WriteInt32BigEndian(chunk, data.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, chunk, 4);
			data.CopyTo(chunk, 8);
			BinaryPrimitives.WriteUInt32BigEndian(chunk.AsSpan(8 + data.Length), Crc32(chunk.AsSpan(4, 4 + data.Length)));
			stream.Write(chunk);
		}

		private static uint Crc32(ReadOnlySpan<byte> bytes)
		{
			uint crc = 0xFFFFFFFFu;
			foreach (byte b in bytes)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
				{
					crc = ((crc & 1) != 0) ? (0xEDB88320u ^ (crc >> 1)) : (crc >> 1);
				}
			}
			return ~crc;
		}
	}
}
