/// <summary>
/// The turn a cube holds: None, Left or Right; Show prints it.
/// </summary>
public enum TurnDirection {
	None,
	Left,
	Right
}
