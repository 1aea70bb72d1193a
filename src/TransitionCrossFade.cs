/*
 * Fades a colored overlay in and swaps the old page for the new one when progress crosses 0.5.
 */
using UnityEngine;

public class TransitionCrossFade : Transition {

	FSprite _overlay;

	public TransitionCrossFade(Page fromPage, Page toPage, Color color) : base(fromPage, toPage) {

		_overlay = new FSprite(Futile.whiteElement);
		_overlay.color = color;
		_overlay.alpha = 0;
		_overlay.width = Futile.screen.width * 1.5f;
		_overlay.height = Futile.screen.height * 1.5f;
	
		this.AddChild(_overlay);
	}
	
	public override void Update(float time) {

		var progressPre = _progress;

		base.Update(time);

		// Comparing progress before and after the base update fires the swap once; a large time
		// step can run the swap and Begin in the same call.
		if(progressPre < 0.5f && _progress >= 0.5f) {
		
			if(_fromPage != null) {
				_fromPage.Destroy();
				_fromPage.RemoveFromContainer();
				_fromPage = null;
			}
		
			_addToStage.AddChild(_toPage);
			_toPage.Start();
		}
		
		if(_progress >= 1) {
			_toPage.Begin();
			_done = true;
		}
		
		_overlay.alpha = Mathf.Lerp(0, 1, _progress.C_curve());
	}
}
