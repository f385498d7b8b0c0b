/*
 * Runs a character-selection menu. On start it collects every CharacterNode under the scroll
 * view's content, gives each its index in child order, and highlights the node at the character
 * manager's selected index. Each time the menu is shown it refreshes unlock states, hides the
 * video button when videos are unsupported, recolors the menu and shows the stored best score. A
 * finished rewarded video increments a stored counter, unlocks characters by best score and
 * rebuilds the nodes.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuCharacter : GameEngineMenu {

	MenuManager menuManager;
	public ScrollRect scrollRect;
	CharacterNode[] characterNodes;
	public GameResetter gameResetter;
	public CharacterManager characterManager;
	public MenuSummary menuSummary;
	public Text bestVal;
	public GameObject buttonVideo;
	public Text textDescription;

	public override void Awake() 
	{
		base.Awake ();
		menuManager = GameObject.Find ("MenuManager").GetComponent<MenuManager> ();
	}

	public override void Start () {
		InitCharacterNodes ();	
		SelectCharacter (characterManager.selectedIndex);
	}

	void InitCharacterNodes() {	
		// Node indices come from child order under the content, so reordering those children
		// changes which character each index refers to.
		characterNodes = scrollRect.content.GetComponentsInChildren<CharacterNode> ();
		for (int i = 0; i < characterNodes.Length; i++) {
			CharacterNode cn = characterNodes [i];
			cn.Init (i);
		}
		SelectCharacter (characterManager.selectedIndex);
	}

	public void OnNodeSelected(int index) {
		SelectCharacter (index);
	}

	public override void OnMenuShow() {		
		base.OnMenuShow ();
		if (!GameEngine.buildConfiguration.videosSupported) {
			buttonVideo.SetActive (false);
			textDescription.text = "Unlock characters\nwith your best score!";
		}
		// characterNodes stays null until Start has run, so a show before then skips the unlock
		// refresh and selection.
		if (characterNodes != null) {
			for (int i = 0; i < characterNodes.Length; i++) {
				characterNodes[i].UpdateUnlockState (i);
			}
		}
		SelectCharacter (characterManager.selectedIndex);
		ColorAdjuster ca = GetComponent<ColorAdjuster> ();
		ca.AdjustMenuColors (gameObject);
		int bestScore = GameEngineSingleton<GameEngineStorage>.Instance.plist.getInt (Defs.keyBestScore, 0);
		bestVal.text = bestScore.ToString () + " Turns";
	}

	void SelectCharacter(int index) {
		if (characterNodes != null) {
			for (int i = 0; i < characterNodes.Length; i++) {
				CharacterNode characterNode = characterNodes [i];
				// An index inside the array selects exactly one node, while an out-of-range index
				// such as -1 deselects them all.
				characterNode.Select (i == index);
			}
		}
	}

	public void BackClicked() {
		GameEngineSingleton<GameEngineAudio>.Instance.Click (false);
		menuManager.ShowMenu (menuSummary, true, -1f);
	}

	public void WatchVideoClicked() {
		GameEngineSingleton<GameEngineAudio>.Instance.Click (false);
		GameEngineSingleton<GameEngineAds>.Instance.ShowRewardedVideo (OnRewardedVideoWatched);
		GameEngineSingleton<GameEngineAnalytics>.Instance.LogEvent ("Watch Character Video");
	}

	public void GetDiamondsClicked() {
		GameEngineSingleton<GameEngineAudio>.Instance.Click (false);
	}

	public void OnRewardedVideoWatched() {
		GameEngineSingleton<GameEngineStorage>.Instance.plist.addInt (Defs.keyVideosWatched, 1);
		int bestScore = GameEngineSingleton<GameEngineStorage> .Instance.plist.getInt (Defs.keyBestScore, 0);
		characterManager.UnlockCharactersWithScore (bestScore);
		// Rebuilding re-indexes the nodes and reselects the stored index, but this path does not
		// call UpdateUnlockState directly.
		InitCharacterNodes ();
	}
}
