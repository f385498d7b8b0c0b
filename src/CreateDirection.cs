/// <summary>
/// Ordered so that a left turn steps forward through the list and a right turn steps back.
/// </summary>
public enum CreateDirection {
	Right,
	Up,
	Left,
	Down,
	Count
}
