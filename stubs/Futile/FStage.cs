// Stand-in for the Futile 2D framework's FStage: the root of a node tree that Futile redraws each frame and offers touches to.
public class FStage : FContainer
{
	internal string name;
	internal bool needsDepthUpdate = true;

	public FStage(string name) : base()
	{
		this.name = name;
		_stage = this;
	}

	// The facets under this stage were added, removed or reordered: the next redraw updates every depth.
	public void HandleFacetsChanged()
	{
		needsDepthUpdate = true;
	}

	internal void RedrawStage()
	{
		bool shouldUpdateDepth = needsDepthUpdate;
		needsDepthUpdate = false;
		CatchDirectWrites();
		Redraw(false, shouldUpdateDepth);
	}
}
