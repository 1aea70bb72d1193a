using System;

public class StateMachine
{
	private Action[,] _handlers;

	public int state;

	public StateMachine(int nrOfStates, int nrOfEvents)
	{
		_handlers = new Action[nrOfStates, nrOfEvents];
	}

	public void AddEventHandler(int eventId, int state, Action action)
	{
		_handlers[state, eventId] = action;
	}

	// Runs the handler of the current state for this event; nothing when it has none.
	public void HandleEvent(int eventId)
	{
		if (state < 0 || state >= _handlers.GetLength(0) || eventId < 0 || eventId >= _handlers.GetLength(1))
		{
			return;
		}
		Action action = _handlers[state, eventId];
		if (action != null)
		{
			action();
		}
	}
}
