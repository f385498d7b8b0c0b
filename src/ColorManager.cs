/*
 * Holds the current color theme as a lazily created singleton that is not a Unity component. It
 * loads the theme index from storage on first use and saves it on every change. Each getter maps
 * the five themes to fixed colors, and the derived getters build on those.
 */
using UnityEngine;

public class ColorManager {
	public GameColor currentColor;
	private static ColorManager instance;
	
	public static ColorManager Instance
	{
		get
		{
			if (instance == null)
				instance = new ColorManager();
			return instance;
		}
	}
	
	/// <summary>
	/// Runs on the first Instance access, so storage must be ready by then. A stored value of 5 or
	/// more is ignored, and the field keeps the enum's zero value.
	/// </summary>
	public ColorManager() {
		int color = GameEngineSingleton<GameEngineStorage>.Instance.plist.getInt(Defs.keyColor, 0);
		if(color < 5) {
			currentColor = (GameColor)color;
		}
	}
	
	/// <summary>
	/// Cycles through the five themes, wrapping from 4 back to 0, and saves the result.
	/// </summary>
	public void NextColor() {
		int color = (int)currentColor;
		color++;
		if(color == 5) {
			color = 0;
		}

		currentColor = (GameColor)color;
		GameEngineSingleton<GameEngineStorage>.Instance.plist.setInt(Defs.keyColor, (int)currentColor);
	}
	
	public void SetCurrentColor(GameColor color) {
		currentColor = color;
		GameEngineSingleton<GameEngineStorage>.Instance.plist.setInt(Defs.keyColor, (int)currentColor);
	}
	
	/// <summary>
	/// The value after the switch is returned only for a theme value outside the five cases, and
	/// the other getters work the same way.
	/// </summary>
	public Color32 GetCharacterSelectedColor() {
		switch(currentColor) {
		case GameColor.Standard:
			return new Color32(70, 102, 131, 255);
		case GameColor.Orange:
			return new Color32(131, 101, 70, 255);
		case GameColor.Green:
			return new Color32(72, 131, 70, 255);
		case GameColor.Red:
			return new Color32(131, 70, 70, 255);
		case GameColor.Yellow:
			return new Color32(170, 170, 76, 255);
		}
		return Color.yellow;
	}
	
	/// <summary>
	/// Brightens the button background by 5 percent per channel, capped at 255 and truncated by the
	/// byte cast. For example, Standard (39, 54, 68) becomes (40, 56, 71).
	/// </summary>
	public Color32 GetCharacterNonSelectedColor() {
		Color32 backgroundCol = GetMenuButtonBackgroundColor();
		
		float mult = 1.05f;
		byte r = (byte)Mathf.Min(backgroundCol.r * mult, 255);
		byte g = (byte)Mathf.Min(backgroundCol.g * mult, 255);
		byte b = (byte)Mathf.Min(backgroundCol.b * mult, 255);
		return new Color32(r, g, b, 255);
	}
	
	public Color32 GetMenuButtonBackgroundColor() {
		switch(currentColor) {
		case GameColor.Standard:
			return new Color32(39, 54, 68, 255);
		case GameColor.Orange:
			return new Color32(68, 60, 39, 255);
		case GameColor.Green:
			return new Color32(39, 68, 45, 255);
		case GameColor.Red:
			return new Color32(68, 39, 39, 255);
		case GameColor.Yellow:
			return new Color32(96, 93, 0, 255);
		}
		return Color.green;
	}
	
	public Color32 GetMenuButtonImageColor() {
		switch(currentColor) {
		case GameColor.Standard:
			return new Color32(189, 222, 234, 255);
		case GameColor.Orange:
			return new Color32(234, 214, 190, 255);
		case GameColor.Green:
			return new Color32(189, 234, 190, 255);
		case GameColor.Red:
			return new Color32(234, 189, 189, 255);
		case GameColor.Yellow:
			return new Color32(233, 234, 189, 255);
		}
		return Color.black;
	}
	
	/// <summary>
	/// Text uses the button image color, so changing a theme's image color also changes its text.
	/// </summary>
	public Color32 GetTextColor() {
		return GetMenuButtonImageColor();
	}

	public Color32 GetCubeColor() {
		switch(currentColor) {
		case GameColor.Standard:
			return new Color32(82, 104, 119, 255);
		case GameColor.Orange:
			return new Color32(119, 105, 82, 255);
		case GameColor.Green:
			return new Color32(82, 119, 82, 255);
		case GameColor.Red:
			return new Color32(132, 82, 82, 255);
		case GameColor.Yellow:
			return new Color32(118, 116, 53, 255);
		}
		return Color.yellow;
	}
	
	public Color32 GetCameraBackgroundColor() {
		switch(currentColor) {
		case GameColor.Standard:
			return new Color32(50, 82, 111, 255);
		case GameColor.Orange:
			return new Color32(111, 91, 50, 255);
		case GameColor.Green:
			return new Color32(52, 111, 50, 255);
		case GameColor.Red:
			return new Color32(111, 50, 50, 255);
		case GameColor.Yellow:	
			return new Color32(147, 148, 53, 255);
		}
		return Color.yellow;
	}
	
	/// <summary>
	/// Unlike the other getters, these colors are partly transparent.
	/// </summary>
	public Color32 GetSummaryBackgroundColor() {
		switch(currentColor) {
		case GameColor.Standard:
			return new Color32(46, 67, 84, 114);
		case GameColor.Orange:
			return new Color32(89, 74, 46, 114);
		case GameColor.Green:
			return new Color32(46, 84, 48, 122);
		case GameColor.Red:
			return new Color32(84, 46, 46, 115);
		case GameColor.Yellow:
			return new Color32(121, 122, 30, 148);
		}
		return Color.yellow;
	}
}
