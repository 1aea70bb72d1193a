// Stand-in for the Unity engine's TextAsset (UnityEngine): the text of a Resources file.
namespace UnityEngine
{
	public class TextAsset
	{
		public TextAsset(string text)
		{
			this.text = text;
		}

		public string text { get; private set; }
	}
}
