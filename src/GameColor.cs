/// <summary>
/// The five colour themes; ColorManager wraps after the fifth.
/// </summary>
public enum GameColor {
	Standard,
	Orange,
	Green,
	Red,
	Yellow
}
