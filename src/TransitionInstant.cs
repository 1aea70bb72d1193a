/*
 * Swaps pages on the first Update regardless of elapsed time, starting and beginning the new page
 * and marking done.
 */
using UnityEngine;

public class TransitionInstant : Transition {

	public TransitionInstant(Page fromPage, Page toPage) : base(fromPage, toPage) {

	}

	public override void Update(float time) {

		if(_fromPage != null) {
			_fromPage.Destroy();
			_fromPage.RemoveFromContainer();
			_fromPage = null;
		}
		
		_addToStage.AddChild(_toPage);
		_toPage.Start();
		_toPage.Begin();

		_done = true;
	}
}
