// Stand-in for the GoKit tween library's EaseType.
public enum EaseType
{
	Linear,
	BackOut
}
