// Stand-in for the Futile 2D framework's touchable interfaces: what a touch target implements.
public interface FCapturedTouchableInterface
{
	int touchPriority { get; }
}

public interface FSingleTouchableInterface : FCapturedTouchableInterface
{
	bool HandleSingleTouchBegan(FTouch touch);
	void HandleSingleTouchMoved(FTouch touch);
	void HandleSingleTouchEnded(FTouch touch);
	void HandleSingleTouchCanceled(FTouch touch);
}
