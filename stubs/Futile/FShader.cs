// Stand-in for the Futile 2D framework's FShader: a named shader, nothing compiled.
using UnityEngine;

public class FShader
{
	public static FShader Additive = new FShader("Additive", Shader.Find("Futile/Additive"));
	public static FShader SolidColored = new FShader("SolidColored", Shader.Find("Futile/SolidColored"));

	internal string name;
	internal Shader shader;

	public FShader(string name, Shader shader)
	{
		this.name = name;
		this.shader = shader;
	}
}
