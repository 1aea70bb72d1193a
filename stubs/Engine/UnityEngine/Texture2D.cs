// Stand-in for the Unity engine's Texture2D (UnityEngine): LoadImage reads a PNG's size and nothing else.
using System;
using System.Buffers.Binary;

namespace UnityEngine
{
	public class Texture2D : Texture
	{
		internal static readonly byte[] pngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		// The size is in the IHDR chunk, which comes first after the signature.
		public bool LoadImage(byte[] data)
		{
			if (data.Length < 24 || !data.AsSpan(0, 8).SequenceEqual(pngSignature))
			{
				return false;
			}
			width = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(16));
			height = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(20));
			return true;
		}
	}
}
