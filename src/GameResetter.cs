/*
 * Holds the state of a run (score, speed, stage, diamonds, tutorial and demo flags) and restores
 * it between runs. Reset clears the per-run values, commits a completed stage, and resets the
 * runner, camera, cube manager and stats in turn. Each scored point raises the static gameSpeed.
 * Update counts timeBeforeSummary down to zero and then shows the summary, which adds this run's
 * diamonds to the stored total. The Play methods play single sound effects through one
 * AudioSource.
 */
using UnityEngine;
using System.Collections.Generic;


public class GameResetter : MonoBehaviour 
{
	public RunnerMaster runnerMaster;
	public PlayerCamera playerCamera;
    public GameObject statsObject;
    public Stats stats;
    public bool gameOver;
    public float timeBeforeSummary;

    private MenuManager menuManager;
    public MenuSummary menuSummary;
    public CubeManager cubeManager;
    public int titleTurnCount = 0;

    /// <summary>
    /// Static, so other classes read score and gameSpeed without a reference to this object. Reset
    /// sets both again.
    /// </summary>
    public static int score = 0;
    public static float gameSpeed;
    public bool demoMode = false;
    public bool isTutorial = false;
    public int currentStage = 1;

    public bool hasReachedGoal = false;
    private bool isShowingGlitter = false;

    public bool allowDiamondCollect = false;
    public TutorialStep tutorialStep = TutorialStep.None;
    public bool tutorialCompleted = false;

    public AudioSource audioSource;
    public AudioClip acCoin;
    public AudioClip acCharacterSelected;
    public AudioClip acCharacterDenied;
    public AudioClip acUnlock;
    public AudioClip acStageClear;

    public int overallDiamonds = 0;
    public int diamondsCollectedInThisGame = 0;
    public bool stageCompleted = false;

    public GameMode gameMode = GameMode.Classic;

    public bool colorWasReset = false;
    public int colorResetsDone = 0;
    public bool mustResetFootSteps = false;

    /// <summary>
    /// Indexes of diamonds picked up in Classic mode. Reset clears the list only after a completed
    /// stage, so diamonds stay collected when the same stage is retried.
    /// </summary>
    private List<int> collectedDiamondIndexes = new List<int>();
    public GlitterManager glitterManager;
    public int actualDiamondIndex = 0;

    public bool needPitchUpdate = false;

    public bool IsDiamondCollected(int index)
    {
        return collectedDiamondIndexes.Contains(index);
    }

    void Awake()
    {
        menuManager = GameObject.Find("MenuManager").GetComponent<MenuManager>();
        // Loaded in Awake, before Start calls Reset. With nothing saved, the diamond total is 0
        // and the stage is 1.
        overallDiamonds = GameEngineSingleton<GameEngineStorage>.Instance.plist.getInt(Defs.keyDiamonds, 0);
        currentStage = GameEngineSingleton<GameEngineStorage>.Instance.plist.getInt(Defs.keyStage, 1);
    }
    void Start()
    {
        Reset();
    }

	public void Reset()
	{
        gameSpeed = Defs.START_RUN_SPEED;
        actualDiamondIndex = 0;
        allowDiamondCollect = false;

        tutorialStep = TutorialStep.None;

        score = 0;
        gameOver = false;
        // Update counts down only while this is positive, so -1 keeps the summary from showing
        // until a positive time is assigned.
        timeBeforeSummary = -1.0f;
        mustResetFootSteps = false;

        needPitchUpdate = false;

        // The stage moves on here, at the next Reset, not when stageCompleted is set. The new
        // stage is saved at once: a completed stage 3 becomes 4 in storage.
        if (stageCompleted)
        {
            currentStage++;
            GameEngineSingleton<GameEngineStorage>.Instance.plist.setInt(Defs.keyStage, currentStage);

            collectedDiamondIndexes.Clear();
        }
        stageCompleted = false;

        // Reset reads demoMode here, so callers set demoMode before calling Reset.
        statsObject.SetActive(!demoMode);

		runnerMaster.Reset();
		playerCamera.Reset();
        cubeManager.Reset();
        stats.Reset();

        isTutorial = false;

        diamondsCollectedInThisGame = 0;

        hasReachedGoal = false;
        // Records that the glitter is off, so the next ShowGlitter(true) resets the particles.
        ShowGlitter(false);
	}

    /// <summary>
    /// demoMode is cleared before Reset, which reads it to show the stats; Reset sets isTutorial
    /// false and the normal speed, which are then overridden.
    /// </summary>
    public void ResetForTutorial()
    {
        demoMode = false;
        Reset();
        isTutorial = true;
        gameSpeed = Defs.TUTORIAL_RUN_SPEED;
    }

	public void IncreaseScore()
	{
        score++;
        needPitchUpdate = true;

        // The speed gain per point gets smaller in steps of ten points. Points 1–10 add 1.5 in
        // total, points 11–20 add 1.0, and points 1–100 add 4.725 together. After point 100 the
        // speed stops rising.
        if (score <= 10)
            gameSpeed += 0.15f;
        else if (score <= 20)
            gameSpeed += 0.1f;
        else if (score <= 30)
            gameSpeed += 0.075f;
        else if (score <= 40)
            gameSpeed += 0.05f;
        else if (score <= 50)
            gameSpeed += 0.035f;
        else if (score <= 60)
            gameSpeed += 0.025f;
        else if (score <= 70)
            gameSpeed += 0.015f;
        else if (score <= 80)
            gameSpeed += 0.01f;
        else if (score <= 90)
            gameSpeed += 0.0075f;
        else if (score <= 100)
            gameSpeed += 0.005f;       
    }

    public void Update()
    {
        if (!demoMode)
        {
            // The summary countdown is paused in demo and tutorial runs.
            if (!isTutorial)
            {
                if (timeBeforeSummary > 0)
                {
                    timeBeforeSummary -= Time.deltaTime;
                    if (timeBeforeSummary <= 0)
                        ShowSummary();
                }
            }
        }
    }

    public void ShowSummary()
    {
        // The diamonds from this run join the saved total only here. AddDiamonds adds to the total
        // and saves it directly, without a summary.
        overallDiamonds += diamondsCollectedInThisGame;
        GameEngineSingleton<GameEngineStorage>.Instance.plist.setInt(Defs.keyDiamonds, overallDiamonds);

        menuManager.ShowMenu(menuSummary, true);
        stats.gameObject.SetActive(false);
    }

    public void AddDiamonds(int cnt)
    {
        overallDiamonds += cnt;
        GameEngineSingleton<GameEngineStorage>.Instance.plist.setInt(Defs.keyDiamonds, overallDiamonds);
    }

    public void CollectedDiamond()
    {
        diamondsCollectedInThisGame++;
        PlayDiamondCollect();
        // Only Classic mode records the current actualDiamondIndex, which Reset sets back to 0.
        if (gameMode == GameMode.Classic)
            collectedDiamondIndexes.Add(actualDiamondIndex);
    }

    public void PlayDiamondCollect()
    {
        audioSource.PlayOneShot(acCoin);
    }

    public void PlayBuzz()
    {
        audioSource.PlayOneShot(acCharacterDenied);
    }

    public void PlaySelectedCharacter()
    {
        audioSource.PlayOneShot(acCharacterSelected);
    }

    public void PlayUnlockSound()
    {
        audioSource.PlayOneShot(acUnlock);
    }

    public void PlayStageClear()
    {
        audioSource.PlayOneShot(acStageClear);
    }

    public void ShowGlitter(bool show)
    {
        glitterManager.enabled = show;
        glitterManager.gameObject.SetActive(show);

        // isShowingGlitter holds the previous state. Particles are reset only when the glitter
        // goes from off to on, not on repeated calls with true.
        if (show && !isShowingGlitter)
        {
            glitterManager.Reset();
        }
        isShowingGlitter = show;
    }
    public void IncreaseTitleTurnCount()
    {
        // Goes up by 3 and stops at 100. MenuMain calls this every frame, so from 0 it reaches 99
        // after 33 calls and is held at 100 on the 34th.
        titleTurnCount += 3;
        if (titleTurnCount > 100)
            titleTurnCount = 100;
    }
}
