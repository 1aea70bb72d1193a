// Stand-in for the Futile 2D framework's FRadialWipeSprite: a plain sprite of the element; no wipe is drawn, so its settings are not kept.
public class FRadialWipeSprite : FSprite
{
	public FRadialWipeSprite(string elementName, bool isClockwise, float baseAngle, float percentage) : base(elementName)
	{
	}
}
