// Stand-in for the Futile 2D framework's FTextParams: text layout settings (the space added between lines).
public class FTextParams
{
	public float lineHeightOffset = 0;
}
