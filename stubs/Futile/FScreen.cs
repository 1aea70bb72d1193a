// Stand-in for the Futile 2D framework's FScreen: the screen's size in points.
public class FScreen
{
	public float width;
	public float height;
	public float halfWidth;
	public float halfHeight;

	internal FScreen(float width, float height)
	{
		this.width = width;
		this.height = height;
		halfWidth = width * 0.5f;
		halfHeight = height * 0.5f;
	}
}
