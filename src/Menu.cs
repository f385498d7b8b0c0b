/*
 * Base menu that adds title placement and saves the horizontal scroll position of each menu. It
 * also offers static checks of install type and ad state. When the menu opens, each child
 * ScrollRect gets its content x back from PlayerProfile one frame later. When it closes, each x is
 * saved under a key built from scrollPositionKey or the object name. When it is shown, PlaceTitle
 * writes the upper-cased titleText into Title and TitleV, and shows TitleV only when the ads
 * service reports banner dimensions.
 */
using UnityEngine;
using System.Collections;

public class Menu : GameEngineMenu
{
    public bool dontSaveScrollPosition = false;
    public bool dontInitScrollPosition = false;
    [HideInInspector]
    public string scrollPositionKey;

    public static bool IsFirstInstallFree
    {
        get { return GameEngineSingleton<GameEngineStorage>.Instance.appFirstInstallType == GameEngineStorage.InstallType.FREE; }
    }
    private static int TestFirstInstallPaid = 0;

    public static bool IsAPro
    {
        get
        {
            // A private Test value of 1 forces the property to true, whatever the ad state.
            return (GameEngineSingleton<GameEngineAds>.Instance.adsDisabledPermanently || Menu.TestIsAPro == 1);
        }
    }
    private static int TestIsAPro = 0;

    public static bool IsAdsDisabledTemp
    {
        get
        {
            return (GameEngineSingleton<GameEngineAds>.Instance.adsDisabledTemporarly || Menu.TestIsAdsDisabledTemp == 1);
        }
    }
    private static int TestIsAdsDisabledTemp = 0;
    public string titleText;

    public override void OnMenuShow()
    {
        base.OnMenuShow();
        PlaceTitle();
    }

    public override void OnMenuOpen()
    {
        base.OnMenuOpen();
        if (!dontInitScrollPosition)
            StartCoroutine(InitScrollPosition());
    }

    public override void OnMenuClose()
    {
        base.OnMenuClose();
        if (!dontSaveScrollPosition)
            SaveScrollPositions();
    }

    public void AddPlaceholder(Transform panel)
    {
        GameObject placeholderObject = new GameObject();
        // worldPositionStays false keeps the new object's local transform values under the panel.
        // The added Image fills the slot.
        placeholderObject.transform.SetParent(panel.transform, false);
        placeholderObject.AddComponent<UnityEngine.UI.Image>();
    }

    public void PlaceTitle()
    {
        // If a child is missing, the method returns early and the titles stay as they are. TitleV
        // is looked for under MenuBackNext first and then under the menu root.
        Transform menuBackNext = transform.FindChild("MenuBackNext");
        if (menuBackNext == null) return;


        Transform _title = menuBackNext.FindChild("Title");
        if (_title == null) return;

        Transform _titleV = menuBackNext.FindChild("TitleV");
        if (_titleV == null) _titleV = transform.FindChild("TitleV");
        if (_titleV == null) return;

        // An empty titleText keeps the text set up in the scene.
        if (titleText != string.Empty)
        {
            _title.GetComponent<UnityEngine.UI.Text>().text = titleText.ToUpper();
            _titleV.GetComponent<UnityEngine.UI.Text>().text = titleText.ToUpper();
        }

        Rect rect;
        // Without banner dimensions, only TitleV is hidden and Title stays visible. With them, the
        // two titles swap.
        if (!GameEngineSingleton<GameEngineAds>.Instance.GetCurrentBannerDimensions(out rect))
        {
            _titleV.gameObject.SetActive(false);
            return;
        }

        _title.gameObject.SetActive(false);
        _titleV.gameObject.SetActive(true);

        // TitleV is moved to the menu root, where it is found when the title is placed again.
        _titleV.SetParent(this.transform);
    }

    public void SaveScrollPositions()
    {
        UnityEngine.UI.ScrollRect[] scrollRects = GetComponentsInChildren<UnityEngine.UI.ScrollRect>();
        foreach (UnityEngine.UI.ScrollRect scrollRect in scrollRects)
            SaveScrollPosition(scrollRect);
    }

    private string GetScrollKeyName(UnityEngine.UI.ScrollRect scrollRect)
    {
        string key = this.name;
        // A menu named Options with a ScrollRect named List and an empty scrollPositionKey gives
        // "Options.List.ScrollPosition.x".
        if (scrollPositionKey != string.Empty)
            key = scrollPositionKey;

        return key + "." + scrollRect.name + ".ScrollPosition.x";
    }

    public void SaveScrollPosition(UnityEngine.UI.ScrollRect scrollRect)
    {
        string name = GetScrollKeyName(scrollRect);
        // Only the content's x position is saved, as a double.
        GameEngineSingleton<PlayerProfile>.Instance.plist.setDouble(name, scrollRect.content.anchoredPosition.x);
    }

    IEnumerator InitScrollPosition()
    {
        // Waits one frame, so the restore runs after the menu's first update.
        yield return null;
        UnityEngine.UI.ScrollRect[] scrollRects = GetComponentsInChildren<UnityEngine.UI.ScrollRect>();
        foreach (UnityEngine.UI.ScrollRect scrollRect in scrollRects)
        {
            string name = GetScrollKeyName(scrollRect);
            // If no value was saved, x becomes 9999.
            float x = (float)GameEngineSingleton<PlayerProfile>.Instance.plist.getDouble(name, 9999);
            scrollRect.content.anchoredPosition = new Vector2(x, scrollRect.content.anchoredPosition.y);
        }
    }
}
