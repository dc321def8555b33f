/// <summary>
/// Listener signatures: one without arguments, one receiving a CEvent.
/// </summary>
public delegate void EventHandlerFunction();

public delegate void DataEventHandlerFunction(CEvent e);
