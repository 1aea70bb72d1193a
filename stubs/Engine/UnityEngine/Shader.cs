// Stand-in for the Unity engine's Shader (UnityEngine): a name, nothing compiled.
namespace UnityEngine
{
	public class Shader
	{
		public string name { get; private set; }

		public static Shader Find(string name)
		{
			Shader shader = new Shader();
			shader.name = name;
			return shader;
		}
	}
}
