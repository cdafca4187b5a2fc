/*
 * Runs one challenge stage: Start stores the arena borders in static fields, spawns the chosen
 * player character and the input UI, and loads the challenge prefab whose waves are spawned in
 * order. Each frame WaveController spawns the next wave once enemyCount falls to zero and the
 * delays pass, and sets success and gameOver after the last wave. The game-over block then records
 * the result once and, after endGameTimer, shows an interstitial ad and the game-over screen. The
 * static flags are reset in Start because they outlive the scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StageController : MonoBehaviour
{
    GameObject player;
    public GameObject UI_PlayerInput, UI_PlayerInputInstance, UI_stageController;
    public Transform playerSpawnPoint;
    public bool success;
    GameObject UI_gameOver;
    bool gameOverTrigger;
    /// <summary>
    /// Public and static, so code outside this class can end the stage; when that happens success
    /// stays false and the failed branch runs.
    /// </summary>
    public static bool gameOver = false;
    public GameObject sky, floor, wallLeft, wallRight;
    public static float borderLeft, borderRight, borderSky, borderFloor;
    public float endGameTimer = 1.5f, startGameTimer, startGameTimerReset = 1f;
    float startWaveTimer, startWaveTimerReset = 1.5f;
    public Challenge challenge;
    int currentWave;
    public int enemyCount;

    AdsController adsController;

    public AchievementController achievement;

    bool showEndGameUi;

    public static bool triggerEvent, triggerEventDisable;
    float triggerEventDisableTimer = 1.5f;

    void Start()
    {
        triggerEvent = false;
        triggerEventDisable = false;

        if (adsController == null)
        {
            adsController = GameObject.FindWithTag("AdsController").GetComponent<AdsController>();
        }
        adsController.GetAds();

        DataManager.DeactivateRewardsLogic();

        gameOver = false;
        // Wall, sky and floor positions become static bounds that can be read without a reference
        // to this object.
        borderLeft = wallLeft.transform.position.x;
        borderRight = wallRight.transform.position.x;
        borderSky = sky.transform.position.y;
        borderFloor = floor.transform.position.y;

        player = Instantiate(Resources.Load("Characters/Player Characters/Player-" + DataManager.GetCharacter()) as GameObject);
        
        UI_PlayerInputInstance = Instantiate(UI_PlayerInput);
    
        GameObject challenge_prefab;

        // Main challenges load Challenge-<index>; side challenges append the side index, as in
        // Challenge-2-1.
        if (DataManager.IsMainChallenge() == true)
        {
            challenge_prefab = Resources.Load("Challenges/Challenge-" + DataManager.GetChallengeIndex()) as GameObject;
        }
        else
        {
            Debug.Log("Challenge-" + DataManager.GetChallengeIndex() + "-" + DataManager.GetSideChallengeIndex());
            challenge_prefab = Resources.Load("Challenges/Challenge-" + DataManager.GetChallengeIndex() + "-" + DataManager.GetSideChallengeIndex()) as GameObject;
        }

        // The component is read from the prefab asset itself, not from an instance; only its wave
        // prefabs are instantiated.
        challenge = challenge_prefab.GetComponent<Challenge>();
        startGameTimer = startGameTimerReset;

        DataManager.InitMovesList();
    }

    void Update()
    {
        WaveController();
        EventTriggerDisableHandler();

        if (gameOver == true)
        {
            // gameOverTrigger makes the result handling run once, although gameOver stays true on
            // every later frame.
            if (gameOverTrigger == false)
            {
                if (success == true)
                {
                    BattleText.TriggerNextWaveScreenText("Complete");

                    DataManager.TriggerLevelComplete(DataManager.GetCurrentChallengeLevel());
                    
                    // Progress moves on only when the cleared challenge is the furthest one
                    // reached, so replaying an earlier one changes nothing.
                    if (DataManager.GetChallengeProgress() == DataManager.GetChallengeIndex())
                    {
                        DataManager.SetChallengeProgress(DataManager.GetChallengeProgress() + 1);
                    }

                    if (challenge.unlockable != null && DataManager.IsItemUnlocked(challenge.unlockable.name) == false)
                    {
                        DataManager.UnlockItem(challenge.unlockable.name);
                        BattleText.TriggerNextWaveScreenText("Ability unlocked!");
                    }

                    TriggerAchievement();
                }
                else
                {
                    BattleText.TriggerNextWaveScreenText("Failed");
                }

                UI_stageController.SetActive(false);
                Destroy(UI_PlayerInputInstance);

                DataManager.rewardDeactivate = true;
                gameOverTrigger = true;
            }

            // The end screen appears endGameTimer seconds (1.5 by default) after the result text;
            // showEndGameUi limits the ad and the screen to one each.
            if (showEndGameUi == false)
            {
                endGameTimer -= Time.deltaTime;
                if (endGameTimer <= 0f)
                {
                    adsController.ShowInterstitial();
                    UI_gameOver = Instantiate(Resources.Load("UI/UI-GameOver")) as GameObject;

                    UI_gameOver.GetComponent<UIGameOver>().OnTriggerGameOver(DataManager.challengeMaxNumber, success);

                    showEndGameUi = true;
                }
            }
        }
    }

    void WaveController()
    {
        // Both timers count down only while no enemies are left, and any live enemy resets them.
        // startWaveTimer starts at zero, so with enemyCount at zero the first wave appears after
        // startGameTimerReset (one second by default). After that, each cleared wave is followed
        // by 1 plus 1.5 seconds, 2.5 in all, before the next one spawns.
        if (enemyCount <= 0)
        {
            startGameTimer -= Time.deltaTime;
            if (startGameTimer <= 0f)
            {
                if (currentWave < challenge.waves.Length)
                {
                    startWaveTimer -= Time.deltaTime;
                    if (startWaveTimer <= 0f)
                    {
                        player.transform.position = playerSpawnPoint.position;
                        Instantiate(challenge.waves[currentWave]);
                        BattleText.TriggerNextWaveScreenText("WAVE\n" + (currentWave + 1));
                        currentWave++;
                        startWaveTimer = startWaveTimerReset;
                    }
                }
                else
                {
                    // Once the last wave is cleared and a further startGameTimerReset passes with
                    // no enemies, the stage counts as won.
                    player.GetComponent<CharacterStats>().DestroyUIHub();
                    success = true;
                    gameOver = true;
                    startWaveTimer = startWaveTimerReset;
                }
            }
        }
        else
        {
            startWaveTimer = startWaveTimerReset;
            startGameTimer = startGameTimerReset;
        }
    }

    public void PauseGame()
    {
        // A time scale of zero also stops every deltaTime-driven timer here, so waves and the end
        // screen wait while the game is paused.
        Time.timeScale = 0;
        UI_stageController.SetActive(false);
        Destroy(UI_PlayerInputInstance);
    }

    public void ContinueGame()
    {
        Time.timeScale = 1;
        UI_stageController.SetActive(true);
        UI_PlayerInputInstance = Instantiate(UI_PlayerInput);
        player.GetComponent<CharacterStats>().TriggerUIHub(true);
    }

    void EventTriggerDisableHandler()
    {
        if (triggerEventDisable == true)
        {
            // Once triggerEventDisable is set, both event flags clear 1.5 seconds of scaled time
            // later and the timer rearms.
            triggerEventDisableTimer -= Time.deltaTime;
            if (triggerEventDisableTimer <= 0f)
            {
                triggerEventDisable = false;
                triggerEvent = false;
                triggerEventDisableTimer = 1.5f;
            }
        }
    }

    void TriggerAchievement()
    {
        if (achievement != null)
        {
            achievement.TriggerAchivement();
        }
    }
}
