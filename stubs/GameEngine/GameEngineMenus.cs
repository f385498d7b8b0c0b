// Replacement for the maker's framework (not the real one): menus that the menu manager opens and
// closes, the animated character prefab with its ragdoll, and the more-games screen stand-in.
using UnityEngine;

public class GameEngineMenu : MonoBehaviour
{
    public virtual void Awake()
    {
    }

    public virtual void Start()
    {
    }

    public virtual void OnMenuShow()
    {
    }

    public virtual void OnMenuOpen()
    {
    }

    public virtual void OnMenuClose()
    {
    }
}

/// <summary>
/// The maker's cross-promotion screen: a plain, empty stand-in.
/// </summary>
public class GameEngineMoreGamesMenu : GameEngineMenu
{
}

public class GameEngineMenuManager : MonoBehaviour
{
    public GameEngineMenu firstMenu;
    public AudioClip ButtonClickSound;

    public GameEngineMenu CurrentMenu { get; private set; }

    public virtual void Awake()
    {
    }

    public virtual void Start()
    {
        ShowMenu(firstMenu);
    }

    /// <summary>
    /// Closes the current menu, then opens the given one unless it is null.
    /// </summary>
    public void ShowMenu(GameEngineMenu menu, bool animated = false, float delay = 0f)
    {
        if (CurrentMenu != null)
        {
            CurrentMenu.OnMenuClose();
            CurrentMenu.gameObject.SetActive(false);
        }
        CurrentMenu = null;
        if (menu != null)
            PushMenu(menu);
    }

    /// <summary>
    /// Opens a menu over the current one.
    /// </summary>
    public void PushMenu(GameEngineMenu menu)
    {
        CurrentMenu = menu;
        menu.gameObject.SetActive(true);
        menu.OnMenuOpen();
        menu.OnMenuShow();
    }
}

public interface IGameEngineAnimatedCharacter
{
    void EnableRagdollForBody(Rigidbody body, GameEngineAnimatedCharacter character);
}

public class GameEngineAnimatedCharacter : MonoBehaviour
{
    public Transform transformLeftFoot;
    public Transform transformRightFoot;
    public IGameEngineAnimatedCharacter characterDelegate;

    /// <summary>
    /// An active clone of this prefab under parent, at position.
    /// </summary>
    public GameEngineAnimatedCharacter InstantiateCharacter(Transform parent, IGameEngineAnimatedCharacter characterDelegate, Vector3 position, Quaternion rotation, Animator animator)
    {
        GameObject copy = (GameObject)Instantiate(gameObject);
        copy.transform.SetParent(parent);
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        GameEngineAnimatedCharacter character = copy.GetComponent<GameEngineAnimatedCharacter>();
        character.characterDelegate = characterDelegate;
        copy.SetActive(true);
        return character;
    }

    /// <summary>
    /// The animation drives the body parts again.
    /// </summary>
    public void EnableAnimation()
    {
        foreach (Rigidbody body in GetComponentsInChildren<Rigidbody>())
            body.isKinematic = true;
    }

    public void EnableRagdoll()
    {
        foreach (Rigidbody body in GetComponentsInChildren<Rigidbody>())
        {
            body.isKinematic = false;
            characterDelegate.EnableRagdollForBody(body, this);
        }
    }
}
