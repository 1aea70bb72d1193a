// Stand-in for the published Futile extension FWipeSprite: a sprite that keeps its wipe amounts; no wipe is drawn.
public class FWipeSprite : FSprite
{
	private float _wipeTopAmount = 1;
	private float _wipeBottomAmount = 1;

	public FWipeSprite(string elementName) : base(elementName)
	{
	}

	public float wipeTopAmount
	{
		get { return _wipeTopAmount; }
		set { _wipeTopAmount = System.Math.Max(0f, System.Math.Min(1f, value)); _isMeshDirty = true; }
	}

	public float wipeBottomAmount
	{
		get { return _wipeBottomAmount; }
		set { _wipeBottomAmount = System.Math.Max(0f, System.Math.Min(1f, value)); _isMeshDirty = true; }
	}
}
