/// <summary>
/// Tutorial progress: one step per corner passed.
/// </summary>
public enum TutorialStep {
	None,
	FirstTurn,
	SecondTurn,
	ThirdTurn
}
