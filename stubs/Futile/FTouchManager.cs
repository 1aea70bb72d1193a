// Stand-in for the Futile 2D framework's FTouchManager: single touches offered to the targets topmost first; the one that claims it gets its moves and end.
using System.Collections.Generic;
using UnityEngine;

public class FTouchManager
{
	private HashSet<FSingleTouchableInterface> _singleTouchTargets = new HashSet<FSingleTouchableInterface>();
	private FSingleTouchableInterface _capturedTarget;

	internal FTouchManager()
	{
	}

	public void AddSingleTouchTarget(FSingleTouchableInterface target)
	{
		_singleTouchTargets.Add(target);
	}

	public void RemoveSingleTouchTarget(FSingleTouchableInterface target)
	{
		_singleTouchTargets.Remove(target);
	}

	public void Touch(FTouchPhase phase, Vector2 position)
	{
		FTouch touch = new FTouch(position);
		if (phase == FTouchPhase.Began)
		{
			if (_capturedTarget != null)
			{
				FSingleTouchableInterface previous = _capturedTarget;
				_capturedTarget = null;
				previous.HandleSingleTouchCanceled(touch);
			}
			foreach (FSingleTouchableInterface target in GetTargetsTopmostFirst())
			{
				if (target.HandleSingleTouchBegan(touch))
				{
					_capturedTarget = target;
					break;
				}
			}
		}
		else if (_capturedTarget != null)
		{
			if (phase == FTouchPhase.Moved)
			{
				_capturedTarget.HandleSingleTouchMoved(touch);
			}
			else
			{
				FSingleTouchableInterface target = _capturedTarget;
				_capturedTarget = null;
				target.HandleSingleTouchEnded(touch);
			}
		}
	}

	// The later stage first; within a tree, later children before earlier ones and children before their container.
	// Nodes that are off every stage get no touches.
	private List<FSingleTouchableInterface> GetTargetsTopmostFirst()
	{
		List<FSingleTouchableInterface> targets = new List<FSingleTouchableInterface>();
		List<FStage> stages = Futile.stages;
		for (int i = stages.Count - 1; i >= 0; i--)
		{
			CollectTopmostFirst(stages[i], targets);
		}
		return targets;
	}

	private void CollectTopmostFirst(FNode node, List<FSingleTouchableInterface> targets)
	{
		FContainer container = node as FContainer;
		if (container != null)
		{
			List<FNode> children = container.childNodes;
			for (int i = children.Count - 1; i >= 0; i--)
			{
				CollectTopmostFirst(children[i], targets);
			}
		}
		FSingleTouchableInterface target = node as FSingleTouchableInterface;
		if (target != null && (node._isSingleTouchEnabled || _singleTouchTargets.Contains(target)))
		{
			targets.Add(target);
		}
	}
}
