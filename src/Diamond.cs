/*
 * Spins a collectible diamond every frame and hides it once it has moved past the left edge of the
 * screen. When something touches it, it is hidden, and GameResetter counts the pickup unless the
 * other object is tagged Cube.
 */
using UnityEngine;

public class Diamond : MonoBehaviour 
{
    public GameResetter gameResetter;
    
    private static int DEACTIVATION_CHECK = 20;
    private int deactivationCounter;

    void Start()
    {
        deactivationCounter = 0;
        gameResetter = GameObject.Find("GameResetter").GetComponent<GameResetter>();
    }

    void Update()
    {
        // The counter is never reset. The off-screen test therefore starts on the 20th frame and
        // then runs on every frame after that.
        deactivationCounter++;
        if (deactivationCounter >= DEACTIVATION_CHECK)
        {
            if (Camera.main.WorldToScreenPoint(transform.position).x < -20)
            {
                gameObject.SetActive(false);
                return;
            }
        }

        transform.Rotate(new Vector3(0, 5.0f, 0));
    }

    void OnTriggerEnter(Collider other) 
    {
        // Contacts do nothing while allowDiamondCollect is false, and Reset sets it to false. A
        // Cube contact still hides the diamond but adds nothing.
        if (gameResetter.allowDiamondCollect) 
        {
            gameObject.SetActive(false);
            if (!other.gameObject.CompareTag("Cube"))
                gameResetter.CollectedDiamond();
        }
    }
}
