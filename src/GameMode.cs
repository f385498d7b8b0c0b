/// <summary>
/// The turn a cube holds: None, Left or Right; Show prints it.
/// </summary>
public enum GameMode {
	Classic,
	Endless
}
