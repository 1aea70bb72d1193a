/// <summary>
/// The ease methods, as the int constants that NMMath.Lerp_ease and Lerp_clamp_ease and the
/// particle emitters take.
/// </summary>
public static class EaseMethods
{
	public const int easeMethodLinear = 0;
	/// <summary>
	/// Stays at the start value for the whole run.
	/// </summary>
	public const int easeMethodFixed = 1;
	public const int easeMethodInBack = 2;
	public const int easeMethodInCirc = 3;
	public const int easeMethodInCubic = 4;
	public const int easeMethodInOutSine = 5;
	public const int easeMethodOutBack = 6;
	public const int easeMethodOutCubic = 7;
	public const int easeMethodOutElastic = 8;
	public const int easeMethodOutQuint = 9;
}
