using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The in-run display of turns and stage; hidden in demo runs.
/// </summary>
public class Stats : MonoBehaviour {
	public GameResetter gameResetter;
	public Text textTurns;
	public Text textStage;
	
	void Update() {
		textTurns.text = GameResetter.score.ToString();
	}
	
	public void Reset() {
		textTurns.text = "0";
		textStage.text = "Stage " + gameResetter.currentStage;
	}
}
