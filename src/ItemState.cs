/// <summary>
/// A shop row's layout. An open row is the expanded one, so EXPAND names OPEN.
/// </summary>
public enum ItemState
{
	CLOSED,
	OPEN,
	EXPAND = OPEN
}
