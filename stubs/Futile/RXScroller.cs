// Stand-in for the Futile 2D framework's RXScroller: a drag-scrolled position that keeps its momentum and springs back inside its bounds.
public class RXScroller
{
	private const float FRICTION = 0.92f;
	private const float SPRING = 0.25f;
	private const float EDGE_RESISTANCE = 0.5f;

	private float _pos;
	private float _boundsMin;
	private float _boundsMax;
	private float _speed;
	private bool _isDragging;
	private float _dragStartTouch;
	private float _dragStartPos;

	public RXScroller(float pos, float boundsMin, float boundsMax)
	{
		_pos = pos;
		_boundsMin = boundsMin;
		_boundsMax = boundsMax;
	}

	public float boundsMax
	{
		get { return _boundsMax; }
	}

	private float lowBound
	{
		get { return System.Math.Min(_boundsMin, _boundsMax); }
	}

	private float highBound
	{
		get { return System.Math.Max(_boundsMin, _boundsMax); }
	}

	// Moving the touch up (a larger y) lowers the position, so content at y = -pos follows the finger.
	public void BeginDrag(float touchPos)
	{
		_isDragging = true;
		_dragStartTouch = touchPos;
		_dragStartPos = _pos;
		_speed = 0;
	}

	public void UpdateDrag(float touchPos)
	{
		float target = _dragStartPos - (touchPos - _dragStartTouch);
		if (target < lowBound)
		{
			target = lowBound - (lowBound - target) * EDGE_RESISTANCE;
		}
		else if (target > highBound)
		{
			target = highBound + (target - highBound) * EDGE_RESISTANCE;
		}
		_speed = target - _pos;
		_pos = target;
	}

	public void EndDrag(float touchPos)
	{
		UpdateDrag(touchPos);
		_isDragging = false;
	}

	// Once a frame.
	public void Update()
	{
		if (_isDragging)
		{
			return;
		}
		_pos += _speed;
		_speed *= FRICTION;
		if (System.Math.Abs(_speed) < 0.01f)
		{
			_speed = 0;
		}
		if (_pos < lowBound)
		{
			_speed = 0;
			_pos += (lowBound - _pos) * SPRING;
			if (lowBound - _pos < 0.1f)
			{
				_pos = lowBound;
			}
		}
		else if (_pos > highBound)
		{
			_speed = 0;
			_pos += (highBound - _pos) * SPRING;
			if (_pos - highBound < 0.1f)
			{
				_pos = highBound;
			}
		}
	}

	public void SetPos(float pos)
	{
		_pos = pos;
		_speed = 0;
	}

	public float GetPos()
	{
		return _pos;
	}
}
