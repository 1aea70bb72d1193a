// Stand-in for the Futile 2D framework's FStage: the root of a node tree that Futile redraws each frame and offers touches to.
public class FStage : FContainer
{
	private bool _needsDepthUpdate = true;

	public FStage(string name)
	{
		_stage = this;
	}

	// The facets under this stage were added, removed or reordered: the next redraw updates every depth.
	public void HandleFacetsChanged()
	{
		_needsDepthUpdate = true;
	}

	internal void RedrawStage()
	{
		bool shouldUpdateDepth = _needsDepthUpdate;
		_needsDepthUpdate = false;
		CatchDirectWrites();
		Redraw(false, shouldUpdateDepth);
	}
}
