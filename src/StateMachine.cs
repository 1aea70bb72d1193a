using System;

/// <summary>
/// Runs the action that the current state has for an event, from a table of handlers by state and
/// event.
/// </summary>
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

	/// <summary>
	/// Runs the handler of the current state for this event; nothing when it has none.
	/// </summary>
	public void HandleEvent(int eventId)
	{
		Action action = _handlers[state, eventId];
		if (action != null)
		{
			action();
		}
	}
}
