// Stand-in for the Unity engine's Resources (UnityEngine): reads text and WAV files from the Resources folder beside the program.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		public static T Load<T>(string path) where T : class
		{
			string root = Path.Combine(AppContext.BaseDirectory, "Resources");
			if (typeof(T) == typeof(TextAsset))
			{
				string file = Path.Combine(root, path + ".txt");
				if (!File.Exists(file))
				{
					return null;
				}
				return new TextAsset(File.ReadAllText(file)) as T;
			}
			if (typeof(T) == typeof(AudioClip))
			{
				string file = Path.Combine(root, path + ".wav");
				if (!File.Exists(file))
				{
					return null;
				}
				return new AudioClip(Path.GetFileName(path), WavLength(File.ReadAllBytes(file))) as T;
			}
			return null;
		}

		// Seconds of sound: the data chunk's size over the fmt chunk's byte rate; 0 if the header is not understood.
		private static float WavLength(byte[] bytes)
		{
			if (bytes.Length < 12 || Encoding.ASCII.GetString(bytes, 0, 4) != "RIFF" || Encoding.ASCII.GetString(bytes, 8, 4) != "WAVE")
			{
				return 0f;
			}
			uint byteRate = 0;
			long dataSize = -1;
			long offset = 12;
			while (offset + 8 <= bytes.Length)
			{
				string id = Encoding.ASCII.GetString(bytes, (int)offset, 4);
				long size = BitConverter.ToUInt32(bytes, (int)offset + 4);
				if (id == "fmt " && offset + 20 <= bytes.Length)
				{
					byteRate = BitConverter.ToUInt32(bytes, (int)offset + 16);
				}
				else if (id == "data")
				{
					dataSize = Math.Min(size, bytes.Length - (offset + 8));
				}
				offset += 8 + size + (size & 1);
			}
			if (byteRate == 0 || dataSize < 0)
			{
				return 0f;
			}
			return (float)dataSize / byteRate;
		}
	}
}
