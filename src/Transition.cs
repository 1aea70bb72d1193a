/*
 * Base timed page transition: progress grows by elapsed time, so it lasts about one second, while
 * its own alpha fades in; subclasses move the pages and set done.
 */
using UnityEngine;

public class Transition : FContainer {

	protected float _progress	= 0;
	protected bool _done		= false;
	
	protected Page _fromPage;
	protected Page _toPage;
	protected FStage _addToStage;
	
	public Transition(Page fromPage, Page toPage) {

		_fromPage = fromPage;
		_toPage = toPage;

		// Pages go onto the main stage unless addToStage is changed.
		_addToStage = Futile.stage;
	}

	public virtual void Update(float time) {

		_progress += (1) * time;

		this.alpha = Mathf.Lerp(0, 1, _progress.C_curve());
	}

	public float progress {
		get {return _progress;}
		set {_progress = value;}
	}

	public Page pageFrom {
		get {return _fromPage;}
	}

	public FStage addToStage {
		get {return _addToStage;}
		set {_addToStage = value;}
	}

	public bool done {
		get {return _done;}
	}
}
