/// <summary>
/// Four deal actions: ignore, recover, trigger and listen, numbered 0 to 3.
/// </summary>
public enum DealAction {
	IGNORE,
	RECOVER,
	TRIGGER,
	LISTEN,
}
