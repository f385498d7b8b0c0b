/*
 * Describes one selectable character and keeps its unlocked flag in storage under a key made of
 * the shared prefix plus Name, so characters with the same Name share one unlock state.
 */
using UnityEngine;

public class CharacterInfo : MonoBehaviour {
	public int index;
	public string Name;
	public GameEngineAnimatedCharacter prefabCharacter;
	public int diamondsNeeded;
	public PlatformSpecificEditorString achievementID;
	public bool	isUnlocked;
	public Sprite spritePreview;

	private string GetStorageName() {
		return Defs.keyCharacterUnlocked + Name;
	}
	
	void Awake() {
		// A flag already set in the inspector wins; storage is read only for characters that start
		// locked.
		if(!isUnlocked) {
			// Check with store as to whether it's unlocked
			isUnlocked = GameEngineSingleton<GameEngineStorage>.Instance.plist.getBool(GetStorageName(), false);
		}
	}

	public void Unlock() {
		// Unlock and store on store
		isUnlocked = true;
		GameEngineSingleton<GameEngineStorage>.Instance.plist.setBool(GetStorageName(), true);
	}
}
