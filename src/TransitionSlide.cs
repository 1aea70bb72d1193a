/*
 * Eases both pages vertically between positions set by subclass constructors, then snaps the new
 * page, begins it and removes the old one.
 */
using UnityEngine;

public class TransitionSlide : Transition {

	protected float _fromPageStartY;
	protected float _fromPageEndY;
	
	protected float _toPageStartY;
	protected float _toPageEndY;
	
	protected TransitionSlide(Page fromPage, Page toPage) : base(fromPage, toPage) {

	}
	
	public override void Update(float time) {
		
		base.Update(time);

		if(_progress < 1) {

			if(_fromPage != null)
				_fromPage.y = NMMath.Lerp_clamp_ease(_fromPageStartY, _fromPageEndY, _progress, EaseMethods.easeMethodInOutSine);
			
			_toPage.y = NMMath.Lerp_clamp_ease(_toPageStartY, _toPageEndY, _progress, EaseMethods.easeMethodInOutSine);
		}
		else {

			_toPage.y = _toPageEndY;
			_toPage.Begin();
			
			_done = true;
		}


		// Runs in the call that sets done, so the old page is destroyed without snapping to its
		// end position.
		if(_done && _fromPage != null) {

			_fromPage.Destroy();
			_fromPage.RemoveFromContainer();
			_fromPage = null;
		}
	}

}
