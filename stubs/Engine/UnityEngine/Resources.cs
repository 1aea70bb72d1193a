// Stand-in for the Unity engine's Resources (UnityEngine): reads text and WAV files from the Resources folder beside the program.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		// T is TextAsset (a .txt file) or AudioClip (a .wav file).
		public static T Load<T>(string path) where T : class
		{
			bool audio = typeof(T) == typeof(AudioClip);
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + (audio ? ".wav" : ".txt"));
			if (!File.Exists(file))
			{
				return null;
			}
			if (audio)
			{
				return new AudioClip(WavLength(File.ReadAllBytes(file))) as T;
			}
			return new TextAsset(File.ReadAllText(file)) as T;
		}

		// Seconds of sound: the data chunk's size over the fmt chunk's byte rate.
		private static float WavLength(byte[] bytes)
		{
			int byteRate = 0;
			int dataSize = 0;
			int offset = 12;
			while (offset + 8 <= bytes.Length)
			{
				string id = Encoding.ASCII.GetString(bytes, offset, 4);
				int size = BitConverter.ToInt32(bytes, offset + 4);
				if (id == "fmt ")
				{
					byteRate = BitConverter.ToInt32(bytes, offset + 16);
				}
				else if (id == "data")
				{
					dataSize = size;
				}
				offset += 8 + size + (size & 1);
			}
			return (float)dataSize / byteRate;
		}
	}
}
