/*
 * One falling UI sparkle. Activate places it at a random x at a given height and picks a random
 * colour, speed, spin and size. Update then moves it down and sideways, rotates it, and shrinks
 * and regrows its y-scale. When it reaches the deactivation height, it hides itself so that
 * GlitterManager can reuse it.
 */
using UnityEngine;

public class Glitter : MonoBehaviour
{
    private SpriteRenderer spriteRenderer;

    enum ScaleMode { Grow, Shrink };

    private float deactivationY;
    private float sideX;
    private float fallSpeed;
    private float sideSpeed;
    private float rotationChange;
    private float baseScale = 1.0f;
    private float scaleSpeed = 1.0f;
    private ScaleMode scaleMode = ScaleMode.Shrink;

    void Start()
    {
    }

    void Update()
    {
        Vector3 pos = transform.position;
        if (pos.y <= deactivationY)
        {
            Deactivate();
            return;
        }
        pos.y += fallSpeed * Time.deltaTime;
        pos.x += sideSpeed * Time.deltaTime;
        transform.position = pos;

        transform.Rotate(new Vector3(0, 0, rotationChange * Time.deltaTime));

        Vector3 scale = transform.localScale;
        switch (scaleMode)
        {
            // The y-scale changes by scaleSpeed on every frame, not scaled by time. When a step
            // would go below 0.05 or above baseScale, the direction flips and that frame's scale
            // is not applied.
            case ScaleMode.Shrink:
                scale.y -= scaleSpeed;
                if (scale.y < 0.05)
                    scaleMode = ScaleMode.Grow;
                else
                    transform.localScale = scale;
                break;
            case ScaleMode.Grow:
                scale.y += scaleSpeed;
                if (scale.y > baseScale)
                    scaleMode = ScaleMode.Shrink;
                else
                    transform.localScale = scale;
                break;
        }
    }

    public void Activate(float minX, float maxX, float actY, float deacY)
    {
        float startX = Random.Range(minX, maxX);
        transform.position = new Vector3(startX, actY);

        UnityEngine.UI.Image image = GetComponent<UnityEngine.UI.Image>();
        // The integer Random.Range excludes its maximum, so each colour channel is 0–254. Alpha is
        // always 222.
        image.color = new Color32((byte)Random.Range(0, 255), (byte)Random.Range(0, 255), (byte)Random.Range(0, 255), 222);
        // scaleFactor depends on the start height actY, with ranges 320–640 and 0.5–1.0, and
        // multiplies both fall and side speed.
        float scaleFactor = GameEngineMath.ScaleValueWithSource(actY, 320, 640, 0.5f, 1.0f);
        // The integer overload gives whole-degree spin rates from -60 to 59 per second.
        rotationChange = Random.Range(-60, 60);
        fallSpeed = Random.Range(-220.0f, -170.0f) * scaleFactor;
        sideSpeed = Random.Range(-100.0f, 100.0f) * scaleFactor;

        baseScale = Random.Range(0.7f, 1.0f);
        transform.localScale = new Vector3(baseScale, baseScale, baseScale);

        scaleMode = ScaleMode.Shrink;
        // Random.Range(6.0, 11.0) × 0.02 gives a scale step between 0.12 and 0.22 per frame.
        scaleSpeed = Random.Range(6.0f, 11.0f) * 0.02f;
        deactivationY = deacY;
        sideX = maxX;
    }

    void Deactivate()
    {
        gameObject.SetActive(false);
    }
}
