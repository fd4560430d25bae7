/// <summary>
/// Input event ids for gas, launch and turbo; EventsProxy keys its handlers by them.
/// </summary>
public enum EventIds
{
	GAS,
	LAUNCH,
	TURBO,
}
