// Stand-in for the Futile 2D framework's FContainer: a node holding child nodes in drawing order (the last on top).
using System.Collections.Generic;

public class FContainer : FNode
{
	private List<FNode> _childNodes = new List<FNode>();

	internal List<FNode> childNodes
	{
		get { return _childNodes; }
	}

	// A child already in this container moves to the front; a child of another container leaves that one first.
	public void AddChild(FNode node)
	{
		if (node._container == this)
		{
			MoveChild(node, _childNodes.Count - 1);
			return;
		}
		node.RemoveFromContainer();
		_childNodes.Add(node);
		node._container = this;
		node.MarkDirty();
		if (_isOnStage)
		{
			node.AddToStage(_stage);
			HandleOrderChanged();
		}
	}

	public void RemoveChild(FNode node)
	{
		if (node._container != this)
		{
			return;
		}
		_childNodes.Remove(node);
		node._container = null;
		if (_isOnStage)
		{
			node.HandleRemovedFromStage();
			HandleOrderChanged();
		}
	}

	public void RemoveAllChildren()
	{
		foreach (FNode node in _childNodes.ToArray())
		{
			RemoveChild(node);
		}
	}

	public FNode GetChildAt(int index)
	{
		return _childNodes[index];
	}

	public int GetChildCount()
	{
		return _childNodes.Count;
	}

	internal void MoveChild(FNode node, int newIndex)
	{
		int oldIndex = _childNodes.IndexOf(node);
		if (oldIndex == newIndex)
		{
			return;
		}
		_childNodes.RemoveAt(oldIndex);
		_childNodes.Insert(newIndex, node);
		HandleOrderChanged();
	}

	internal void MoveChildInFrontOf(FNode node, FNode otherNode)
	{
		_childNodes.Remove(node);
		_childNodes.Insert(_childNodes.IndexOf(otherNode) + 1, node);
		HandleOrderChanged();
	}

	internal void MoveChildBehind(FNode node, FNode otherNode)
	{
		_childNodes.Remove(node);
		_childNodes.Insert(_childNodes.IndexOf(otherNode), node);
		HandleOrderChanged();
	}

	// The facets under this container were added, removed or reordered.
	private void HandleOrderChanged()
	{
		if (_isOnStage)
		{
			_stage.HandleFacetsChanged();
		}
	}

	public override void HandleAddedToStage()
	{
		base.HandleAddedToStage();
		foreach (FNode node in _childNodes.ToArray())
		{
			if (node._container == this && !node.isOnStageInternal)
			{
				node.AddToStage(_stage);
			}
		}
	}

	public override void HandleRemovedFromStage()
	{
		base.HandleRemovedFromStage();
		foreach (FNode node in _childNodes.ToArray())
		{
			if (node._container == this)
			{
				node.HandleRemovedFromStage();
			}
		}
	}

	public override void Redraw(bool shouldForceDirty, bool shouldUpdateDepth)
	{
		bool wasMatrixDirty = _isMatrixDirty;
		bool wasAlphaDirty = _isAlphaDirty;

		UpdateDepthMatrixAlpha(shouldForceDirty, shouldUpdateDepth);

		bool forceChildren = shouldForceDirty || wasMatrixDirty || wasAlphaDirty;
		foreach (FNode node in _childNodes.ToArray())
		{
			if (node._container == this)
			{
				// Futile has no such step: there, a _scaleY written without the setter is not seen
				// until something else marks the matrix dirty.
				node.CatchDirectWrites();
				node.Redraw(forceChildren, shouldUpdateDepth);
			}
		}
	}
}
