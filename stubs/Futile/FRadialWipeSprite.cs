// Stand-in for the Futile 2D framework's FRadialWipeSprite: a sprite that keeps its wipe settings; no wipe is drawn.
public class FRadialWipeSprite : FSprite
{
	internal bool isClockwise;
	internal float baseAngle;
	internal float percentage;

	public FRadialWipeSprite(string elementName, bool isClockwise, float baseAngle, float percentage) : base(elementName)
	{
		this.isClockwise = isClockwise;
		this.baseAngle = baseAngle;
		this.percentage = System.Math.Max(0f, System.Math.Min(1f, percentage));
	}
}
