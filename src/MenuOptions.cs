using UnityEngine;

/// <summary>
/// Options: steps through the colour themes.
/// </summary>
public class MenuOptions : Menu
{
    private MenuManager menuManager;
    public UnityEngine.UI.Text textColor;

    public override void Awake()
    {
        base.Awake();
        menuManager = GameObject.Find("MenuManager").GetComponent<MenuManager>();
    }

    public override void OnMenuShow()
    {
        base.OnMenuShow();
        ShowColor();
    }

    public void ColorClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        ColorManager.Instance.NextColor();
        ShowColor();
    }

    private void ShowColor()
    {
        GetComponent<ColorAdjuster>().AdjustMenuColors(gameObject);
        textColor.text = ColorManager.Instance.currentColor.ToString();
    }

    /// <summary>
    /// The title's demo restarts, so it shows the new colours.
    /// </summary>
    public void BackClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        menuManager.ShowMainMenu();
    }
}
