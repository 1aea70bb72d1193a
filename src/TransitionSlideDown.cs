public class TransitionSlideDown : TransitionSlide {

	/// <summary>
	/// Mirror of TransitionSlideUp, sliding the pages the other way.
	/// </summary>
	public TransitionSlideDown(Page fromPage, Page toPage, bool moveNewPageToBottom = false) : base(fromPage, toPage) {

		// Put on top and start new page
		_addToStage.AddChild(_toPage);
		_addToStage.HandleFacetsChanged();

		// Moving to the bottom
		if(moveNewPageToBottom) {
			_toPage.MoveToBack();
		}
		
		// Start
		_toPage.Start();
		
		// Determine y-coordinates
		_fromPageStartY = fromPage.y;
		// Distance that moves the old page out past the other edge; the new page starts at the
		// mirrored offset.
		_fromPageEndY = (-Futile.screen.height - (-Futile.screen.halfHeight	- _toPage.bottomY))   - (_fromPage.topY - Futile.screen.halfHeight);

		_toPageStartY = -_fromPageEndY;
		_toPageEndY = toPage.y;

		_toPage.y = _toPageStartY;
	}
}
