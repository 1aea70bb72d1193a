/// <summary>
/// Choices for particle movement, emitter spawning, coloring and rotation.
/// </summary>
public enum ParticleTypes
{
	Linear,
	Gravity
}

public enum EmitterSpawnTypes
{
	Point
}

public enum ColorTypes
{
	HSL
}

public enum RotationTypes
{
	PerSecond
}
