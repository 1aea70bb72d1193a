using UnityEngine;

public class TransitionSlideUp : TransitionSlide {
	
	/// <summary>
	/// The new page is placed above the old one, started, and set to start off screen.
	/// </summary>
	public TransitionSlideUp(Page fromPage, Page toPage, bool moveNewPageToBottom = false) : base(fromPage, toPage) {
		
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
		// Distance that carries the old page fully off one edge while the new page's top fits in;
		// the new page starts at the mirrored offset.
		_fromPageEndY = (Futile.screen.height + (-Futile.screen.halfHeight - _fromPage.bottomY)) + (_toPage.topY - Futile.screen.halfHeight);
		
		_toPageStartY = -_fromPageEndY;
		_toPageEndY = toPage.y;
		
		_toPage.y = _toPageStartY;
	}
}
