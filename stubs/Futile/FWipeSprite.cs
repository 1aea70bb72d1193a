// Stand-in for the published Futile extension FWipeSprite: a sprite that keeps its top wipe amount (Screenshot reads it back); no wipe is drawn.
using UnityEngine;

public class FWipeSprite : FSprite
{
	private float _wipeTopAmount = 1;

	public FWipeSprite(string elementName) : base(elementName)
	{
	}

	public float wipeTopAmount
	{
		get { return _wipeTopAmount; }
		set { _wipeTopAmount = Mathf.Clamp01(value); }
	}

	public float wipeBottomAmount
	{
		set { }
	}
}
