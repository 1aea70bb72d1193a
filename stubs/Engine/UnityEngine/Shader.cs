// Stand-in for the Unity engine's Shader (UnityEngine): nothing compiled.
namespace UnityEngine
{
	public class Shader
	{
		public static Shader Find(string name)
		{
			return new Shader();
		}
	}
}
