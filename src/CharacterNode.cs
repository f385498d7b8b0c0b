/*
 * Fills one character button from CharacterManager, which Awake finds by the object name
 * "CharacterManager", so Init works only after Awake has run. Clicks are passed back to the
 * manager together with this node.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterNode : MonoBehaviour {
	private CharacterManager characterManager;
	public Text labelName;
	public Text labelDiamonds;
	public Image preview;
	public Image imageLock;
	public int index;
	
	void Awake() {
		characterManager = GameObject.Find("CharacterManager").GetComponent<CharacterManager>();
	}
	
	public void Init(int idx) {
		index = idx;
		
		labelName.text = characterManager.GetCharacterName(index);
		bool unlocked = characterManager.GetCharacterUnlocked(index);
		
		if(unlocked) {
			Unlock ();
		}else {
			// This changes only the display. With 50 diamonds needed and 12 videos watched the
			// label reads "38 Turns", and at 0 or below the lock is hidden while the stored unlock
			// state stays as it was.
			int diamondValue = characterManager.GetDiamondValue(index);
			int videosWatched = GameEngineSingleton<GameEngineStorage>.Instance.plist.getInt(Defs.keyVideosWatched, 0);
			diamondValue -= videosWatched;
			
			if(diamondValue <= 0) {
				Unlock ();
			}else {
				labelDiamonds.text = diamondValue.ToString() + " " + "Turns";
			}
		}
		
		Sprite sprite = characterManager.GetPreviewSprite(index);
		if(sprite != null) {
			preview.sprite = sprite;
		}
		
		labelName.color = ColorManager.Instance.GetTextColor();
		labelDiamonds.color = ColorManager.Instance.GetTextColor();
		imageLock.color = ColorManager.Instance.GetTextColor();
	}
	
	/// <summary>
	/// Compares the stored best score, not watched videos, against the threshold, and only hides
	/// the lock visuals.
	/// </summary>
	public void UpdateUnlockState(int index) {
		int diamondValue = characterManager.GetDiamondValue(index);
		int score = GameEngineSingleton<GameEngineStorage>.Instance.plist.getInt(Defs.keyBestScore, 0);
		if(score >= diamondValue) {
			Unlock();
		}
	}
	
	public void Unlock() {
		labelDiamonds.gameObject.SetActive(false);
		imageLock.gameObject.SetActive(false);
	}

	public void Clicked() {
		characterManager.ClickedCharacter(gameObject.GetComponent<CharacterNode>());
	}

	/// <summary>
	/// A node without an Image component is left unchanged.
	/// </summary>
	public void Select(bool select) {
		Image image = gameObject.GetComponent<Image>();
		if(image != null) {
			if(select)
				image.color = ColorManager.Instance.GetCharacterSelectedColor();
			else
				image.color = ColorManager.Instance.GetCharacterNonSelectedColor();
		}
	}
}
