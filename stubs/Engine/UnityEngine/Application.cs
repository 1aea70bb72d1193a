// Stand-in for the Unity engine's Application (UnityEngine): a data folder, printed links, blank screenshots.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public static class Application
	{
		public static int targetFrameRate = -1;

		private static uint[] _crcTable;

		public static string persistentDataPath
		{
			get
			{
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
			string path = Path.Combine(persistentDataPath, filename);
			File.WriteAllBytes(path, BlankPng(Math.Max(1, Screen.width), Math.Max(1, Screen.height)));
		}

		// A white, opaque 8-bit RGB image.
		private static byte[] BlankPng(int width, int height)
		{
			byte[] header = new byte[13];
			WriteBigEndian(header, 0, (uint)width);
			WriteBigEndian(header, 4, (uint)height);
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
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			WriteChunk(png, "IHDR", header);
			WriteChunk(png, "IDAT", compressed.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		private static void WriteChunk(Stream stream, string type, byte[] data)
		{
			byte[] typeAndData = new byte[4 + data.Length];
			for (int i = 0; i < 4; i++)
			{
				typeAndData[i] = (byte)type[i];
			}
			Array.Copy(data, 0, typeAndData, 4, data.Length);

			byte[] number = new byte[4];
			WriteBigEndian(number, 0, (uint)data.Length);
			stream.Write(number, 0, 4);
			stream.Write(typeAndData, 0, typeAndData.Length);
			WriteBigEndian(number, 0, Crc32(typeAndData));
			stream.Write(number, 0, 4);
		}

		private static uint Crc32(byte[] bytes)
		{
			if (_crcTable == null)
			{
				uint[] table = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++)
					{
						c = ((c & 1) != 0) ? (0xEDB88320u ^ (c >> 1)) : (c >> 1);
					}
					table[n] = c;
				}
				_crcTable = table;
			}
			uint crc = 0xFFFFFFFFu;
			foreach (byte b in bytes)
			{
				crc = _crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
			}
			return crc ^ 0xFFFFFFFFu;
		}

		private static void WriteBigEndian(byte[] buffer, int offset, uint value)
		{
			buffer[offset] = (byte)(value >> 24);
			buffer[offset + 1] = (byte)(value >> 16);
			buffer[offset + 2] = (byte)(value >> 8);
			buffer[offset + 3] = (byte)value;
		}
	}
}
