// Stand-in for the Futile 2D framework's FShader: nothing is compiled or drawn, so it keeps neither its name nor its shader.
using UnityEngine;

public class FShader
{
	public static FShader Additive = new FShader("Additive", Shader.Find("Futile/Additive"));
	public static FShader SolidColored = new FShader("SolidColored", Shader.Find("Futile/SolidColored"));

	public FShader(string name, Shader shader)
	{
	}
}
