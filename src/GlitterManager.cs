/*
 * Keeps a pool of 50 Glitter objects as children of this object. While emitting, it splits elapsed
 * time into 0.01 s ticks, and each tick has a 10 % chance to start the next pooled glitter along
 * the top of its RectTransform. Reset hides every glitter and turns emitting back on.
 * GameResetter.ShowGlitter calls Reset when glitter is switched on.
 */
using UnityEngine;
using System.Collections;

public class GlitterManager : MonoBehaviour 
{
    private const int MAX_CNT_GLITTER = 50;
    private const int STD_GLITTER_CHANCE = 4;

    public GameObject prefabGlitter;
    public bool isEmitting = false;

    private ArrayList glitters = new ArrayList(MAX_CNT_GLITTER);
    private int lastActivatedIndex = 0;

    private int glitterChance = 10;
    private float activationDelta = 0.01f;
    private float collectedDeltaTime = 0;

    void Start () 
    {
        isEmitting = true;
        collectedDeltaTime = 0;
        InitGlitters();
        Reset();
    }

	void Update () 
    {
        if (isEmitting)
        {
            int toActivate = 0;
            collectedDeltaTime += Time.deltaTime;
            // Leftover time carries over between frames. A 0.033 s frame gives 3 ticks and keeps
            // 0.003 s for the next frame.
            int count = (int)(collectedDeltaTime / activationDelta);
            for (int i = 0; i < count; i++)
            {
                // Random.Range(0, 100) returns 0–99, so the test passes 10 times in 100.
                if (Random.Range(0, 100) < glitterChance)
                {
                    GameObject glitter = GetInactiveGlitter();
                    if (glitter != null)
                    {
                        glitter.SetActive(true);
                        Glitter glitterComp = glitter.GetComponent<Glitter>();
                        RectTransform rect = gameObject.GetComponent<RectTransform>();

                        glitter.transform.SetParent(null);
                        glitter.transform.SetParent(gameObject.transform);
                        // The first sibling is drawn first in UI order, so new glitter appears
                        // behind the other children.
                        glitter.transform.SetAsFirstSibling();

                        // Start x is chosen from 0 to the scaled width, start y is the scaled
                        // height, and the glitter hides itself below y = -50.
                        glitterComp.Activate(0, rect.rect.width * transform.localScale.x, rect.rect.height * transform.localScale.y, -50);
                    }
                }

                collectedDeltaTime -= activationDelta;
            }
        }
    }

    private GameObject GetInactiveGlitter()
    {
        // Only the next slot in turn is checked. If that glitter is still active, no glitter
        // starts on this tick, and no other slot is searched.
        lastActivatedIndex++;
        if (lastActivatedIndex >= MAX_CNT_GLITTER)
            lastActivatedIndex = 0;
        GameObject obj = (GameObject)glitters[lastActivatedIndex];
        if (obj != null && !obj.activeSelf)
            return obj;
        return null;
    }

    private void InitGlitters()
    {
        for (int i = 0; i < MAX_CNT_GLITTER; i++)
        {
            GameObject newObj = (GameObject)Instantiate(prefabGlitter);
            glitters.Add(newObj);
            newObj.transform.SetParent(gameObject.transform);
        }
    }

    public void Reset()
    {
        DeactivateAllGlitter();
        isEmitting = true;
    }

    private void DeactivateAllGlitter()
    {
        // The count check skips the loop for calls made before InitGlitters has filled the pool.
        if (glitters != null && glitters.Count == MAX_CNT_GLITTER)
        {
            for (int i = 0; i < MAX_CNT_GLITTER; i++)
            {
                GameObject glitter = (GameObject)glitters[i];
                glitter.SetActive(false);
            }
        }
    }
}
