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
		Action action = _handlers[state, eventId];
		if (action != null)
		{
			action();
		}
	}
}
