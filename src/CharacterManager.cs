/*
 * Keeps the character list, taken from CharacterInfo children in hierarchy order, so array
 * position is the character index used by nodes and getters. It saves the selected index, unlocks
 * characters whose threshold is met by score plus watched videos, and reports achievements by
 * score alone. When a node is clicked, an unlocked character is selected and a locked one plays a
 * buzz.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterManager : MonoBehaviour {
	private CharacterInfo [] characterInfos;
	public GameResetter gameResetter;
	private int _selectedIndex;
	public MenuCharacter menuCharacter;
	
	/// <summary>
	/// Every assignment writes the index to storage, while Awake sets the backing field directly so
	/// loading does not write the value back.
	/// </summary>
	public int selectedIndex {
		get {return _selectedIndex;}
		set {
			_selectedIndex = value;
			GameEngineSingleton<GameEngineStorage>.Instance.plist.setInt(Defs.keyCharacterIndex, _selectedIndex);
		}
	}
	
	void Awake() {
		characterInfos = gameObject.GetComponentsInChildren<CharacterInfo>();
		_selectedIndex = GameEngineSingleton<GameEngineStorage>.Instance.plist.getInt(Defs.keyCharacterIndex, 0);
	}
	
	/// <summary>
	/// Counts only newly unlocked characters. With score 40 and 10 videos watched, a character
	/// needing 50 unlocks (50 &gt;= 50) and counts as 1, while one already unlocked is skipped and
	/// not counted.
	/// </summary>
	public int UnlockCharactersWithScore(int score) {
		int charactersUnlocked = 0;
		int videosWatched = GameEngineSingleton<GameEngineStorage>.Instance.plist.getInt(Defs.keyVideosWatched, 0);
		for(int i = 0; i < characterInfos.Length; i++) {
			CharacterInfo characterInfo = characterInfos[i];
			if(score + videosWatched >= characterInfo.diamondsNeeded && !characterInfo.isUnlocked) {
				// Unlock
				characterInfo.Unlock();
				charactersUnlocked++;
			}
		}
		return charactersUnlocked;
	}
	
	/// <summary>
	/// Reports every threshold reached on each call, including ones met before, and watched videos
	/// do not count here.
	/// </summary>
	public void UnlockAchievementsWithScore(int score) {
		for(int i = 0; i < characterInfos.Length; i++) {
			CharacterInfo characterInfo = characterInfos[i];
			if(score >= characterInfo.diamondsNeeded) {
				GameEngineSingleton<GameEngineGameCenter>.Instance.UnlockAchievement(characterInfo.achievementID.get());
			}
		}
	}
	
	public void ClickedCharacter(CharacterNode characterNode) {
		int index = characterNode.index;
		// Indexes at or past the array length are ignored, with no sound and no selection.
		if(index < characterInfos.Length) {
			bool clicked = false;
			bool playSound = true;

			CharacterInfo characterInfo = characterInfos[index];
			if(characterInfo.isUnlocked) {
				selectedIndex = index;
				clicked = true;
			}else {
				gameResetter.PlayBuzz();
			}
			
			if(clicked) {
				menuCharacter.OnNodeSelected(index);
				
				// Report selection of character
				Dictionary<string, object> parameters = new Dictionary<string, object>();
				parameters["Character"] = characterNode.labelName.text;
				GameEngineSingleton<GameEngineAnalytics>.Instance.LogEvent("Character Selected", parameters);
				
				if(playSound) {
					gameResetter.PlaySelectedCharacter();
				}
			}
		}
	}

	/// <summary>
	/// The getters below use the same range check and fall back to an empty string, false, 0 or
	/// null.
	/// </summary>
	public string GetCharacterName(int index) {
		if(index < characterInfos.Length) {
			CharacterInfo characterInfo = characterInfos[index];
			return characterInfo.Name;
		}
		return string.Empty;
	}

	public bool GetCharacterUnlocked(int index) {
		if(index < characterInfos.Length) {
			CharacterInfo characterInfo = characterInfos[index];
			return characterInfo.isUnlocked;
		}
		return false;
	}
	
	public int GetDiamondValue(int index) {
		if(index < characterInfos.Length) {
			CharacterInfo characterInfo = characterInfos[index];
			return characterInfo.diamondsNeeded;
		}
		return 0;
	}
	
	public Sprite GetPreviewSprite(int index) {
		if(index < characterInfos.Length) {
			CharacterInfo characterInfo = characterInfos[index];
			return characterInfo.spritePreview;
		}
		return null;
	}
	
	/// <summary>
	/// If the stored index is past the current list, no prefab is returned.
	/// </summary>
	public GameEngineAnimatedCharacter GetSelectedAnimatedCharacter() {
		if(selectedIndex < characterInfos.Length) {
			CharacterInfo characterInfo = characterInfos[selectedIndex];
			return characterInfo.prefabCharacter;
		}
		return null;
	}
}
