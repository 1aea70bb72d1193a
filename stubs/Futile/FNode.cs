// Stand-in for the Futile 2D framework's FNode: the node tree and its transform work for real, there is no drawing.
using UnityEngine;

public class FNode
{
	private float _x = 0;
	private float _y = 0;
	private float _scaleX = 1;
	protected float _scaleY = 1;
	private float _rotation = 0;
	protected float _alpha = 1;
	private bool _isVisible = true;

	protected float _meshZ = 0;
	protected bool _isMatrixDirty = true;
	private FMatrix _matrix = new FMatrix();
	protected FMatrix _concatenatedMatrix = new FMatrix();
	protected float _concatenatedAlpha = 1;
	protected bool _isAlphaDirty = true;
	protected bool _isOnStage = false;
	protected FStage _stage = null;

	// The _scaleY that _matrix was last made from: Banner writes _scaleY without the setter.
	private float _matrixScaleY;

	internal FContainer _container = null;
	internal int _depth = 0;
	internal bool _isSingleTouchEnabled = false;

	private Futile.FutileUpdateDelegate _updateDelegate;
	private Futile _updateSource;

	public object data;

	public FContainer container
	{
		get { return _container; }
	}

	public FStage stage
	{
		get { return _stage; }
	}

	public float x
	{
		get { return _x; }
		set { _x = value; _isMatrixDirty = true; }
	}

	public float y
	{
		get { return _y; }
		set { _y = value; _isMatrixDirty = true; }
	}

	public float scaleX
	{
		get { return _scaleX; }
		set { _scaleX = value; _isMatrixDirty = true; }
	}

	public float scaleY
	{
		get { return _scaleY; }
		set { _scaleY = value; _isMatrixDirty = true; }
	}

	// Reads as scaleX; setting it sets both.
	public float scale
	{
		get { return _scaleX; }
		set { _scaleX = value; _scaleY = value; _isMatrixDirty = true; }
	}

	// Degrees, clockwise on screen.
	public float rotation
	{
		get { return _rotation; }
		set { _rotation = value; _isMatrixDirty = true; }
	}

	public float alpha
	{
		get { return _alpha; }
		set
		{
			float newAlpha = Mathf.Clamp01(value);
			if (_alpha != newAlpha)
			{
				_alpha = newAlpha;
				_isAlphaDirty = true;
			}
		}
	}

	public bool isVisible
	{
		get { return _isVisible; }
		set { _isVisible = value; }
	}

	public virtual int touchPriority
	{
		get { return _depth; }
	}

	// The node's matrix in its container, made fresh from its fields.
	internal FMatrix MakeLocalMatrix()
	{
		FMatrix matrix = new FMatrix();
		matrix.SetScaleThenRotate(_x, _y, _scaleX, _scaleY, _rotation);
		return matrix;
	}

	// Through the matrices of this node and its containers, made fresh from their fields.
	public Vector2 GlobalToLocal(Vector2 globalVector)
	{
		FMatrix matrix = MakeLocalMatrix();
		for (FNode node = _container; node != null; node = node._container)
		{
			matrix.ConcatAndCopyValues(node.MakeLocalMatrix(), matrix);
		}
		return matrix.ApplyInverse(globalVector);
	}

	internal bool IsAncestryVisible()
	{
		for (FNode node = this; node != null; node = node._container)
		{
			if (!node._isVisible)
			{
				return false;
			}
		}
		return true;
	}

	// Called by the container before Redraw, so a node sees a change to _scaleY made without the setter.
	internal void CatchDirectWrites()
	{
		if (_scaleY != _matrixScaleY)
		{
			_isMatrixDirty = true;
		}
	}

	public virtual void Redraw(bool shouldForceDirty, bool shouldUpdateDepth)
	{
		UpdateDepthMatrixAlpha(shouldForceDirty, shouldUpdateDepth);
	}

	protected virtual void UpdateDepthMatrixAlpha(bool shouldForceDirty, bool shouldUpdateDepth)
	{
		_depth = Futile.nextNodeDepth++;
		if (shouldUpdateDepth)
		{
			_meshZ = _depth;
		}

		if (_isMatrixDirty || shouldForceDirty)
		{
			_isMatrixDirty = false;
			_matrixScaleY = _scaleY;
			_matrix.SetScaleThenRotate(_x, _y, _scaleX, _scaleY, _rotation);
			if (_container != null)
			{
				_concatenatedMatrix.ConcatAndCopyValues(_container._concatenatedMatrix, _matrix);
			}
			else
			{
				_concatenatedMatrix.CopyValues(_matrix);
			}
		}

		if (_isAlphaDirty || shouldForceDirty)
		{
			_isAlphaDirty = false;
			_concatenatedAlpha = _container != null ? _container._concatenatedAlpha * _alpha : _alpha;
		}
	}

	public virtual void HandleAddedToStage()
	{
		_isOnStage = true;
		if (_updateDelegate != null)
		{
			SubscribeToUpdate();
		}
	}

	public virtual void HandleRemovedFromStage()
	{
		_isOnStage = false;
		_stage = null;
		UnsubscribeFromUpdate();
	}

	internal void AddToStage(FStage stage)
	{
		_stage = stage;
		HandleAddedToStage();
	}

	internal bool isOnStageInternal
	{
		get { return _isOnStage; }
	}

	internal void MarkDirty()
	{
		_isMatrixDirty = true;
		_isAlphaDirty = true;
	}

	public void ListenForUpdate(Futile.FutileUpdateDelegate updateDelegate)
	{
		UnsubscribeFromUpdate();
		_updateDelegate = updateDelegate;
		if (_isOnStage)
		{
			SubscribeToUpdate();
		}
	}

	public void RemoveListenForUpdate()
	{
		UnsubscribeFromUpdate();
		_updateDelegate = null;
	}

	private void SubscribeToUpdate()
	{
		if (_updateSource == null)
		{
			_updateSource = Futile.instance;
			_updateSource.SignalUpdate += _updateDelegate;
		}
	}

	private void UnsubscribeFromUpdate()
	{
		if (_updateSource != null)
		{
			_updateSource.SignalUpdate -= _updateDelegate;
			_updateSource = null;
		}
	}

	// The node gets touches while it is on a stage, if it is an FSingleTouchableInterface.
	public void EnableSingleTouch()
	{
		_isSingleTouchEnabled = true;
	}

	public void DisableSingleTouch()
	{
		_isSingleTouchEnabled = false;
	}

	public void RemoveFromContainer()
	{
		if (_container != null)
		{
			_container.RemoveChild(this);
		}
	}

	public void MoveToFront()
	{
		if (_container != null)
		{
			_container.MoveChild(this, _container.GetChildCount() - 1);
		}
	}

	public void MoveToBack()
	{
		if (_container != null)
		{
			_container.MoveChild(this, 0);
		}
	}

	// Only among siblings: a node in another container is left where it is.
	public void MoveInFrontOfOtherNode(FNode otherNode)
	{
		if (_container != null && otherNode != null && otherNode != this && otherNode._container == _container)
		{
			_container.MoveChildInFrontOf(this, otherNode);
		}
	}

	public void MoveBehindOtherNode(FNode otherNode)
	{
		if (_container != null && otherNode != null && otherNode != this && otherNode._container == _container)
		{
			_container.MoveChildBehind(this, otherNode);
		}
	}
}
