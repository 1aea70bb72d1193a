// Stand-in for the Unity engine's Texture2D (UnityEngine): LoadImage reads a PNG's size and nothing else.
namespace UnityEngine
{
	public class Texture2D : Texture
	{
		private static readonly byte[] _pngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24)
			{
				return false;
			}
			for (int i = 0; i < _pngSignature.Length; i++)
			{
				if (data[i] != _pngSignature[i])
				{
					return false;
				}
			}
			if (data[12] != 'I' || data[13] != 'H' || data[14] != 'D' || data[15] != 'R')
			{
				return false;
			}
			int w = ReadBigEndian(data, 16);
			int h = ReadBigEndian(data, 20);
			if (w <= 0 || h <= 0)
			{
				return false;
			}
			width = w;
			height = h;
			return true;
		}

		private static int ReadBigEndian(byte[] data, int offset)
		{
			return (data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3];
		}
	}
}
