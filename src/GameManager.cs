/*
 * Runs an endless runner: spawns pooled enemy soldiers, horsemen, power-ups and scenery on timers,
 * keeps score, distance and bonus charges, and drives the start, pause, death and store menus.
 * Start picks the language table, loads saved bonus counts, hides the menus and starts three
 * InvokeRepeating loops that spawn objects and add score. Spawned objects raise events when they
 * finish moving or are collected, and the handlers here put them back into queues so they can be
 * reused instead of instantiated again. Highscore, XP and bonus charges are kept in PlayerPrefs,
 * so they survive between sessions and are shared with the store.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using UnityEngine.Advertisements;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Bonus kinds a power-up can carry; bonusCollected gives each one a different reward.
    /// </summary>
    public enum PowerUpBonus { KILLALL, PROTECT, MOREXP };

    //runtime variables
    public const float gridSize = 10f;
    public bool DEBUG;
    public GameObject enemySoldierObject;
    public GameObject environmentObjectPrefab;
    public GameObject playerGameobjectInstance;
    public GameObject powerupGameObjectPrefab;
    public GameObject HorsePrefab;

    //menus
    public GameObject pauseMenu;
    public GameObject allUI;
    public GameObject startLayout;
    public GameObject deadMenu;
    public GameObject storeUI;

    //sound
    public AudioClip horseSound;

    //cameras
    public Camera gameCamera;
    public Camera playerCamera;

    //ui elements
    public Text points;
    public Text highScore;
    public Text health;
    public Text timeUI;
    public Text killUI;
    public Text protectUI;
    
    /// <summary>
    /// Amount added to every enemy's speed, and to enemyspeeds, each time changeTimePulser runs.
    /// </summary>
    public float SpeedStepValue = 3f;
    public float startTime = 1f;
    public float repeatTime = 1f;
    public float EnvironmentRepeatTime = 5f;
    public float EnvironmentXAxisOffset;
    /// <summary>
    /// Spawn columns run from -gridInterval up to gridInterval - 1, each gridSize apart, because
    /// the int Random.Range excludes its upper bound.
    /// </summary>
    public int gridInterval = 4;
    /// <summary>
    /// Compared with a roll of Random.Range(0, 12) (0 to 11), so any value in that range gives a 1
    /// in 12 horseman chance and any value outside it never gives one.
    /// </summary>
    public int armyChanceCount = 10;
    public int cleanUpBonus = 3;
    public int protectBonus = 3;

    public int DebugQueueCount;

    /// <summary>
    /// Speed given to each spawned or reused soldier. It grows by SpeedStepValue on every speed-up,
    /// and resetGame and clickedQuit set it back to 20.
    /// </summary>
    public float enemyspeeds = 20;
    protected float fixedEnvironmentX;
    protected float fixedEnvironmentY;

    //langauge support
    private string[] englishLang = { "Distance: {0}m","Score: {0}","Highscore: {0}", "Protect-{0}", "Kill All-{0}"
                                ,"Right","Left","Quit","Retry","Pause","Back","Store", "Reset", "Continue", "Tap to Screen\nfor starting the game" ,
                                "You are DEAD!\nScore: {0} \nTotal XP: {1}\nHighscore: {2}","Welcome to the Store! You have {0} exp.",
                               "Buy Kill All Bonus\nCost: {0}xp", "Buy Protect All Bonus\nCost: {0}xp", "Not enough XP!","Done!","Shop" };
    /// <summary>
    /// Must keep the same order and length as englishLang, because every lookup uses a fixed index
    /// (for example 0 is distance, 15 is the death text, 19 and 20 are the store results).
    /// </summary>
    private string[] turkishLang = { "Mesafe: {0}m","Skor: {0}","Rekor: {0}", "Koruma-{0}", "Herkesi Öldür-{0}"
                                ,"Sag","Sol","Çık","Tekrar dene","Durdur","Geri","Market", "Reset", "Devam", "Oyuna baslamak için\nekrana dokun",
                                "Öldün!\nSkor: {0} \nToplam XP: {1}\nRekor: {2}","Markete hoş geldiniz! {0} exp'iniz var",
                                "Herkesi öldür bonusu al\nTutar: {0}xp", "Koruma bonusu al\nTutar: {0}xp", "Yeterli XP yok!","Tamamlandı!","Market" };

    //runtime variables
    private string[] currentLang;
    private float currentScore;
    protected float gameTimer;
    private bool horsemanWaveActivated;
    protected GameObject warningSign;
    private AudioSource gameManagerAudio;

    //object queue
    private Queue objectQueue;
    /// <summary>
    /// Pooled scenery waiting to be reused; enviroEventHandler fills it and
    /// startCreatingEnvironment empties it.
    /// </summary>
    private Queue enviromentPrefabQueue;
    /// <summary>
    /// Soldiers currently on the field. The kill-all bonus and the speed-up walk through it, and
    /// pawnEventHandler removes a soldier once it is done.
    /// </summary>
    private Queue activeObjects;
    private Queue horseQueue;
    private Queue powerupQueue;

    /// <summary>
    /// Shows an ad only when the Advertisement service reports one is ready; otherwise nothing
    /// happens.
    /// </summary>
    public void ShowAd()
    {
        if (Advertisement.IsReady())
        {
            Advertisement.Show();
        }
    }

    // Use this for initialization
    void Start()
    {

        //warningsign text
        warningSign = GameObject.Find("Warning");
        // Looked up before it is hidden, because GameObject.Find only finds active objects, and
        // the reference is kept for the store messages.
        warningSign.SetActive(false);

        //langsupport
        if (Application.systemLanguage == SystemLanguage.Turkish)
        {
            currentLang = turkishLang;
        }
        else
        {
            currentLang = englishLang;
        }
        // Must run before the menus are deactivated further down, because changeAllTexts finds
        // every label with GameObject.Find, which cannot see inactive objects.
        changeAllTexts();


        //stop time
        Time.timeScale = 0.0000001f;

        //game manager audio object
        gameManagerAudio = gameObject.GetComponent<AudioSource>();


        //check highscore
        if (PlayerPrefs.HasKey("Highscore"))
        {
            highScore.text = String.Format(currentLang[2], PlayerPrefs.GetInt("Highscore"));
        }
        else
        {
            highScore.text = String.Format(currentLang[2], "0");
        }
        //check bonus
        if (PlayerPrefs.HasKey("KillBonus"))
        {
            killUI.text = String.Format(currentLang[4], PlayerPrefs.GetInt("KillBonus"));
            // A saved count replaces the Inspector default, so charges carry over between runs.
            cleanUpBonus = PlayerPrefs.GetInt("KillBonus");
        }
        else
        {
            killUI.text = String.Format(currentLang[4], cleanUpBonus);
        }
        //check protect
        if (PlayerPrefs.HasKey("ProtectBonus"))
        {
            protectUI.text = String.Format(currentLang[3], PlayerPrefs.GetInt("ProtectBonus"));
            protectBonus = PlayerPrefs.GetInt("ProtectBonus");
        }
        else
        {
            protectUI.text = String.Format(currentLang[3], protectBonus);
        }

        //initialize object queue
        objectQueue = new Queue();
        enviromentPrefabQueue = new Queue();
        activeObjects = new Queue();
        horseQueue = new Queue();
        powerupQueue = new Queue();

        //init objects
        pauseMenu.SetActive(false);
        deadMenu.SetActive(false);
        allUI.SetActive(false);
        storeUI.SetActive(false);

        // The scenery spawn point is fixed once from the prefab's own position plus the offset,
        // and only z follows the manager.
        fixedEnvironmentX = environmentObjectPrefab.transform.position.x + EnvironmentXAxisOffset;
        fixedEnvironmentY = environmentObjectPrefab.transform.position.y;

        // The near-zero time scale set above keeps these scaled-time timers, and with them all
        // spawning, effectively stalled until startGame sets the scale back to 1.
        InvokeRepeating("startCreatingObjects", startTime, repeatTime);
        InvokeRepeating("startCreatingEnvironment", startTime, EnvironmentRepeatTime);
        // Adds 5 points every gridSize (10) seconds. For example, 35 seconds of play gives calls
        // at 0, 10, 20 and 30 seconds, so 20 points before any bonuses.
        InvokeRepeating("increaseScore", 0f, gridSize);
    }
    /// <summary>
    /// Writes the static labels from the chosen language table. Formatted labels such as DeadText
    /// and StoreText get their values filled in later.
    /// </summary>
    private void changeAllTexts()
    {
        GameObject.Find("LeftText").GetComponent<Text>().text = currentLang[6];
        GameObject.Find("RightText").GetComponent<Text>().text = currentLang[5];
        GameObject.Find("PauseText").GetComponent<Text>().text = currentLang[9];
        GameObject.Find("ResetText").GetComponent<Text>().text = currentLang[12];
        GameObject.Find("ContinueText").GetComponent<Text>().text = currentLang[13];
        GameObject.Find("QuitText").GetComponent<Text>().text = currentLang[7];
        GameObject.Find("QuitText2").GetComponent<Text>().text = currentLang[7];
        GameObject.Find("ShopText").GetComponent<Text>().text = currentLang[21];
        GameObject.Find("DeadText").GetComponent<Text>().text = currentLang[15];
        GameObject.Find("RetryText").GetComponent<Text>().text = currentLang[8];
        GameObject.Find("StartText").GetComponent<Text>().text = currentLang[14];
        GameObject.Find("BuyKillAllText").GetComponent<Text>().text = currentLang[17];
        GameObject.Find("BuyProtectText").GetComponent<Text>().text = currentLang[18];
        GameObject.Find("StoreText").GetComponent<Text>().text = currentLang[16];
        GameObject.Find("BackText").GetComponent<Text>().text = currentLang[10];
    }
    private void increaseScore()
    {
        currentScore += 5;
    }


    /// <summary>
    /// Places a scenery piece 50 units behind the manager on z. It reuses a pooled piece when one
    /// exists and calls restart on it. A new piece subscribes to enviroDoneMove only once, when it
    /// is created, and that subscription stays with it through every reuse.
    /// </summary>
    private void startCreatingEnvironment()
    {
        GameObject pawn;
        if (enviromentPrefabQueue.Count == 0)
        {
            if (DEBUG) Debug.Log(" <color=red> ENVIRONMENT There is no element in our queue.</color> So we need to create new Object.");
            //there is no pawn lets create one and add event handler so next time we will reuse him
            pawn = Instantiate(environmentObjectPrefab);
            pawn.GetComponent<MoveRocksAndEnvironment>().enviroDoneMove += enviroEventHandler;
            //set position
            pawn.transform.position = new Vector3(fixedEnvironmentX, fixedEnvironmentY, gameObject.transform.position.z - 50);
        }
        else
        {
            pawn = (GameObject)enviromentPrefabQueue.Dequeue();
            if (DEBUG) Debug.Log("<color=green>ENVIRONMENT Getting a new object from queue.</color> Now our queue has " + enviromentPrefabQueue.Count + " objects");
            pawn.SetActive(true);
            //set position
            pawn.transform.position = new Vector3(fixedEnvironmentX, fixedEnvironmentY, gameObject.transform.position.z - 50);
            pawn.GetComponent<MoveRocksAndEnvironment>().restart();
        }
    }
    /// <summary>
    /// Raised by a scenery piece when it finishes moving; the piece is queued here for the next
    /// startCreatingEnvironment call.
    /// </summary>
    private void enviroEventHandler(GameObject envirObj)
    {
        enviromentPrefabQueue.Enqueue(envirObj);
        if (DEBUG) Debug.Log(" <color=blue> ENVIRONMENT Pawn done with its thingy. Its moved to queue. </color> Now our queue has " + objectQueue.Count + " objects");
    }

    /// <summary>
    /// Called every repeatTime seconds. Each call spawns exactly one thing: a power-up when the
    /// bonus check passes, otherwise a soldier that may be a horseman once the wave is active. When
    /// the integer part of gameTimer is a multiple of 50 (50.x, 100.x), every enemy is sped up
    /// first.
    /// </summary>
    private void startCreatingObjects()
    {
        //simply creates pawn
        if ((int)gameTimer % 50 == 0 && gameTimer != 0)
        {
            changeTimePulser();
        }

        bool createRandomBonus = false;
        // For example, gameTimer 30.4 truncates to 30, so this call spawns a power-up instead of a
        // soldier; the same happens at 60, 90 and so on, and the check against 20 skips the 0
        // mark.
        if ((int)gameTimer % 30 == 0 && gameTimer > 20)
        {
            createRandomBonus = true;
        }

        // Once set, this flag stays on for the rest of the scene.
        if (gameTimer > 30 && !horsemanWaveActivated)
        {
            horsemanWaveActivated = true;
        }

        if (createRandomBonus)
        {
            createBonusObject();
        }
        else if (horsemanWaveActivated)
        {
            // Integer Range excludes 12, so the roll is 0 to 11.
            int randomForHorsemen = UnityEngine.Random.Range(0, 12);
            if (armyChanceCount != randomForHorsemen)
            {
                createNewSoldier(false);
            }
            else
            {
                createNewSoldier(true);
                // The horse sound plays 15 times back to back while the horseman runs.
                StartCoroutine(PlayAudio(15, horseSound));
            }

        }
        else
        {
            createNewSoldier(false);
        }

    }

    /// <summary>
    /// Plays the clip, then waits one clip length before the next play, so the repeats do not
    /// overlap. The wait uses scaled time, so a pause also stops the sequence.
    /// </summary>
    IEnumerator PlayAudio(int times, AudioClip clip)
    {
        int count = 0;
        while (count < times)
        {
            gameManagerAudio.PlayOneShot(clip, 1f);
            yield return new WaitForSeconds(clip.length);
            ++count;
        }
    }

    /// <summary>
    /// Does nothing when no charges are left, so the count cannot go below zero. pawnEventHandler
    /// replaces activeObjects with a new queue instead of removing from it, so the queue walked
    /// here is not changed even if a kill leads to that handler.
    /// </summary>
    public void clickedKillAll()
    {
        if (cleanUpBonus != 0)
        {
            //clean battlefield
            foreach (GameObject pwn in activeObjects)
            {
                if (pwn.active)
                {
                    pwn.GetComponent<SimpleAnimScript>().kill();
                }
            }
            // Saved right away, so a spent charge stays spent even if the session ends early.
            cleanUpBonus -= 1;
            PlayerPrefs.SetInt("KillBonus", cleanUpBonus);

        }
    }

    /// <summary>
    /// Uses one protect charge to turn on the player's shield. playerHitChecker turns the shield
    /// off again on a non-fatal hit.
    /// </summary>
    public void clickedProtect()
    {
        if (protectBonus != 0)
        {
            // Turned on here, and turned off only when playerHitChecker receives a non-fatal hit.
            playerGameobjectInstance.GetComponent<PlayerMove>().protectLayer(true);
            protectBonus -= 1;
            PlayerPrefs.SetInt("ProtectBonus", protectBonus);

        }
    }

    /// <summary>
    /// Places a soldier at a random column from -40 to +30 (with gridInterval 4 and gridSize 10)
    /// relative to the manager. It uses a pooled soldier when one is available and always adds the
    /// soldier to activeObjects. The player reference and the three event subscriptions are set
    /// only on new instances and stay in place when the soldier is reused.
    /// </summary>
    private void createNewSoldier(bool isHorseMan)
    {
        GameObject pawn;
        if (objectQueue.Count == 0)
        {
            if (DEBUG) Debug.Log(" <color=red> There is no soldier in our queue.</color> So we need to create new soldier.");
            //there is no pawn lets create one and add event handler so next time we will reuse him
            pawn = Instantiate(enemySoldierObject);
            pawn.GetComponent<SimpleAnimScript>().playerObject = playerGameobjectInstance;
            pawn.GetComponent<SimpleAnimScript>().pawnDoneMove += pawnEventHandler;
            pawn.GetComponent<SimpleAnimScript>().hitPlayer += playerHitChecker;
            //set position
            pawn.transform.position = new Vector3(gameObject.transform.position.x + UnityEngine.Random.Range(-1 * gridInterval, gridInterval) * gridSize, gameObject.transform.position.y, gameObject.transform.position.z);
            //set speed
            pawn.GetComponent<SimpleAnimScript>().setSpeed(enemyspeeds);

            if (isHorseMan)
            {
                pawn.GetComponent<SimpleAnimScript>().setHorseman(getHorse(pawn.transform));
                if (DEBUG) Debug.Log("Horseman creating from the ground zero");
            }
        }
        else
        {
            // A reused soldier also gets a new position and the current speed, and restart is
            // called after the horse is attached.
            pawn = (GameObject)objectQueue.Dequeue();
            if (DEBUG) Debug.Log("<color=green>Getting a soldier from queue.</color> Now our queue has " + objectQueue.Count + " objects");
            pawn.SetActive(true);
            //set position
            pawn.transform.position = new Vector3(gameObject.transform.position.x + UnityEngine.Random.Range(-1 * gridInterval, gridInterval) * gridSize, gameObject.transform.position.y, gameObject.transform.position.z);
            //set speed
            pawn.GetComponent<SimpleAnimScript>().setSpeed(enemyspeeds);

            if (isHorseMan)
            {
                pawn.GetComponent<SimpleAnimScript>().setHorseman(getHorse(pawn.transform));
                if (DEBUG) Debug.Log("Horseman coming from the QUEUE");
            }
            pawn.GetComponent<SimpleAnimScript>().restart();
        }

        //switch active and enqueue objects
        activeObjects.Enqueue(pawn);
    }
    /// <summary>
    /// Takes a pooled horse or makes a new one, moves it to the soldier's position and activates
    /// it. pawnEventHandler returns horses to the pool.
    /// </summary>
    private GameObject getHorse(Transform pos)
    {
        GameObject horseObj;
        if (horseQueue.Count == 0)
        {
            horseObj = Instantiate(HorsePrefab);
            if (DEBUG) Debug.Log("<color=brown> NEW HORSE CREATED </color>");
        }
        else
        {
            horseObj = (GameObject)horseQueue.Dequeue();
            if (DEBUG) Debug.Log("<color=brown> HORSE FROM QUEUE USED </color>");
        }
        horseObj.transform.position = pos.position;
        horseObj.SetActive(true);
        return horseObj;
    }
    /// <summary>
    /// Rolls 0 to 7: 0 gives KILLALL (1 in 8), 1 gives PROTECT (1 in 8), and every other value
    /// gives MOREXP (6 in 8). Power-ups spawn at a fixed height of 4.3 in the same column range as
    /// soldiers.
    /// </summary>
    private void createBonusObject()
    {
        GameObject powerupObj;
        PowerUpBonus type;

        int randomPowerBonus = UnityEngine.Random.Range(0, 8);
        if (randomPowerBonus == 0)
        {
            type = PowerUpBonus.KILLALL;
        }
        else if (randomPowerBonus == 1)
        {
            type = PowerUpBonus.PROTECT;
        }
        else if (randomPowerBonus == 2)
        {
            type = PowerUpBonus.MOREXP;
        }
        else
        {
            type = PowerUpBonus.MOREXP;
        }

        // Event handlers are added only on first creation, so reused power-ups are not subscribed
        // twice; their type is set again on every reuse.
        if (powerupQueue.Count == 0)
        {
            powerupObj = Instantiate(powerupGameObjectPrefab);
            powerupObj.GetComponent<PowerupBonus>().setType(type);
            powerupObj.GetComponent<PowerupBonus>().playerObject = playerGameobjectInstance;
            powerupObj.GetComponent<PowerupBonus>().bonusDoneMove += bonusDoneMoving;
            powerupObj.GetComponent<PowerupBonus>().bonusColl += bonusCollected;
            powerupObj.transform.position = new Vector3(gameObject.transform.position.x + UnityEngine.Random.Range(-1 * gridInterval, gridInterval) * gridSize, 4.3f, gameObject.transform.position.z);
            if (DEBUG) Debug.Log("<color=orange> New bonus object created.Type is " + type + " </color>");
        }
        else
        {
            powerupObj = (GameObject)powerupQueue.Dequeue();
            powerupObj.SetActive(true);
            powerupObj.GetComponent<PowerupBonus>().setType(type);
            powerupObj.transform.position = new Vector3(gameObject.transform.position.x + UnityEngine.Random.Range(-1 * gridInterval, gridInterval) * gridSize, 4.3f, gameObject.transform.position.z);
            powerupObj.GetComponent<PowerupBonus>().restart();
            if (DEBUG) Debug.Log("<color=orange> Bonus object used from queue. Type is " + type + " </color>");
        }

    }
    /// <summary>
    /// Applies the reward. Kill-all and protect charges are saved right away, while MOREXP adds 50
    /// points that count toward highscore and XP only when the player dies.
    /// </summary>
    private void bonusCollected(bool success, PowerUpBonus type)
    {
        //calculate
        if (type == PowerUpBonus.KILLALL)
        {
            cleanUpBonus++;
            PlayerPrefs.SetInt("KillBonus", cleanUpBonus);

        }
        if (type == PowerUpBonus.PROTECT)
        {
            protectBonus++;
            PlayerPrefs.SetInt("ProtectBonus", protectBonus);
        }
        if (type == PowerUpBonus.MOREXP)
        {
            currentScore = currentScore + 50;
        }

    }
    private void bonusDoneMoving(GameObject gameobj)
    {
        powerupQueue.Enqueue(gameobj);
    }
    /// <summary>
    /// false means a non-fatal hit, which turns off the shield. true means death: the ad is shown,
    /// the camera is moved, highscore and XP are saved, and the death menu is filled in.
    /// </summary>
    private void playerHitChecker(bool isHitted)
    {
        if (!isHitted)
        {
            playerGameobjectInstance.GetComponent<PlayerMove>().protectLayer(false);
        }
        else
        {
            //advertisement
            ShowAd();

            playerGameobjectInstance.GetComponent<PlayerMove>().dieAnimation();
            //fix camera
            gameCamera.transform.position = new Vector3(playerGameobjectInstance.transform.position.x - gridSize, playerGameobjectInstance.transform.position.y + gridSize, playerGameobjectInstance.transform.position.z);
            if (DEBUG) Debug.Log("<color=red> HITTED </color>");

            //check highscore
            if (PlayerPrefs.GetInt("Highscore") < currentScore)
            {
                // PlayerPrefs.GetInt returns 0 for a missing key, so the first death with any
                // score above zero sets the highscore.
                PlayerPrefs.SetInt("Highscore", (int)currentScore);
                if (DEBUG) Debug.Log("<color=red> Current Score is " + currentScore + " and Highscore is " + PlayerPrefs.GetInt("Highscore") + "   </color>");
            }
            // Activated before DeadText is looked up below, because GameObject.Find cannot see
            // inactive objects.
            deadMenu.SetActive(true);
            //record xp
            if (PlayerPrefs.HasKey("PlayerXP"))
            {
                // XP accumulates the score of every death. For example, 120 saved plus a 45.0
                // score leaves 165.
                int playerXp = PlayerPrefs.GetInt("PlayerXP");
                playerXp = playerXp + (int)currentScore;
                PlayerPrefs.SetInt("PlayerXP", playerXp);
                if (DEBUG) Debug.Log("<color=red> Current XP is " + PlayerPrefs.GetInt("PlayerXP") + "   </color>");
            }
            else
            {
                //first time
                PlayerPrefs.SetInt("PlayerXP", (int)currentScore);
            }
            PlayerPrefs.Save();
            // Fills the slots in order with score, total XP and highscore.
            GameObject.Find("DeadText").GetComponent<Text>().text = String.Format(currentLang[15], currentScore, PlayerPrefs.GetInt("PlayerXP"), PlayerPrefs.GetInt("Highscore"));

        }
    }

    /// <summary>
    /// Speeds up pooled and active soldiers alike, so reused soldiers keep up. enemyspeeds is
    /// raised too, so setSpeed gives newly spawned soldiers the same level.
    /// </summary>
    private void changeTimePulser()
    {
        int count = 0;
        foreach (GameObject pwn in objectQueue)
        {
            pwn.GetComponent<SimpleAnimScript>().changeSpeed(SpeedStepValue);
            count++;
        }

        //change active ones too...
        foreach (GameObject pwn in activeObjects)
        {
            pwn.GetComponent<SimpleAnimScript>().changeSpeed(SpeedStepValue);
            count++;
        }

        enemyspeeds = enemyspeeds + SpeedStepValue;

        if (DEBUG) Debug.Log("There are " + count + " many enemies in the battlefield. Right? :/");
    }

    /// <summary>
    /// Raised by a soldier that is done. Its horse, if any, goes back to the horse pool, and the
    /// soldier moves from the active list to the soldier pool.
    /// </summary>
    void pawnEventHandler(GameObject gameobj, GameObject horseObj)
    {
        //switch active and enqueue objects
        activeObjects = new Queue(Array.FindAll(activeObjects.ToArray(), pwn => pwn != (object)gameobj));

        // Rebuilding the active queue above drops every entry equal to gameobj, so a soldier that
        // appears twice is removed completely.
        if (horseObj != null)
        {
            //there is horse too.. 
            horseQueue.Enqueue(horseObj);
        }

        objectQueue.Enqueue(gameobj);
        if (DEBUG) Debug.Log(" <color=blue> Pawn done with its thingy. Its moved to queue. </color> Now our queue has " + objectQueue.Count + " objects. And horse count is " + horseQueue.Count);
    }
    // Update is called once per frame
    void Update()
    {
        // Timer, score and labels stop once the player dies, which freezes the values shown on the
        // death menu.
        if (!playerGameobjectInstance.GetComponent<PlayerMove>().playerIsDead)
        {
            //user score
            gameTimer = gameTimer + Time.deltaTime;
            // Distance is half the elapsed scaled time, truncated: 25.7 seconds shows 12m.
            timeUI.text = String.Format(currentLang[0], (int)(gameTimer / 2));
            points.text = String.Format(currentLang[1], (int)currentScore);
            DebugQueueCount = objectQueue.Count;
            //bonus
            killUI.text = String.Format(currentLang[4], cleanUpBonus);
            protectUI.text = String.Format(currentLang[3], protectBonus);
        }
    }

    /// <summary>
    /// Reloads scene 1. Start runs again on the reload, so queues, timers and the frozen time scale
    /// are set up fresh.
    /// </summary>
    public void resetGame()
    {
        //resetting spawn
        enemyspeeds = 20;
        gameTimer = 0f;
        Application.LoadLevel(1);
    }

    /// <summary>
    /// A time scale of 0 stops the spawn timers, PlayAudio's waits and gameTimer.
    /// </summary>
    public void pauseGame()
    {
        Time.timeScale = 0f;
        pauseMenu.SetActive(true);
    }

    public void resumeGame()
    {
        Time.timeScale = 1f;

        pauseMenu.SetActive(false);

    }

    /// <summary>
    /// Restores normal time so the spawn timers and gameTimer start running, then removes the title
    /// layout and the player camera and shows the in-game UI.
    /// </summary>
    public void startGame()
    {
        Time.timeScale = 1f;
        playerCamera.enabled = false;
        Destroy(startLayout);
        Destroy(playerCamera);
        allUI.SetActive(true);
    }

    /// <summary>
    /// Adds five kill-all charges without spending XP and without saving them to PlayerPrefs.
    /// </summary>
    public void buyBonus()
    {
        cleanUpBonus = cleanUpBonus + 5;
    }
    public void clickedQuit()
    {
        //resetting spawn
        enemyspeeds = 20;
        gameTimer = 0f;
        //a quit from the pause menu must not leave the menu frozen
        Time.timeScale = 1f;
        Application.LoadLevel(0);
    }

    /// <summary>
    /// storeUI is activated before its labels are looked up, because GameObject.Find cannot see
    /// inactive objects. The prices shown here (300 and 150) match the ones checked in
    /// clickedBuyAll and clickedBuyProtect.
    /// </summary>
    public void clickedStore()
    {
        //close warning sign
        warningSign.SetActive(false);

        allUI.SetActive(false);
        storeUI.SetActive(true);
        if (PlayerPrefs.HasKey("PlayerXP"))
        {
            GameObject.Find("StoreText").GetComponent<Text>().text = String.Format(currentLang[16], PlayerPrefs.GetInt("PlayerXP"));
        }
        else
        {
            GameObject.Find("StoreText").GetComponent<Text>().text = String.Format(currentLang[16], "0");
        }

        GameObject.Find("BuyKillAllText").GetComponent<Text>().text = String.Format(currentLang[17], 300);
        GameObject.Find("BuyProtectText").GetComponent<Text>().text = String.Format(currentLang[18], 150);
    }

    public void clickedBuyAll()
    {
        bool sucess = false;
        // A missing XP key counts as unable to afford. For example, 420 XP becomes 120 and adds
        // one kill-all charge.
        if (PlayerPrefs.HasKey("PlayerXP") && PlayerPrefs.GetInt("PlayerXP") >= 300)
        {
            int playerXp = PlayerPrefs.GetInt("PlayerXP");
            playerXp = playerXp - 300;
            PlayerPrefs.SetInt("PlayerXP", playerXp);
            cleanUpBonus = cleanUpBonus + 1;
            PlayerPrefs.SetInt("KillBonus", cleanUpBonus);
            sucess = true;
        }
        if (!sucess)
        {
            // Passing true also searches inactive children, which is needed because the warning
            // sign can still be hidden at this point.
            warningSign.GetComponentInChildren<Text>(true).text = currentLang[19];
        }
        else
        {
            warningSign.GetComponentInChildren<Text>(true).text = currentLang[20];
        }
        warningSign.SetActive(true);
    }


    /// <summary>
    /// Same flow as clickedBuyAll, with a price of 150 XP and the protect charge as the reward.
    /// </summary>
    public void clickedBuyProtect()
    {
        bool sucess = false;
        if (PlayerPrefs.HasKey("PlayerXP") && PlayerPrefs.GetInt("PlayerXP") >= 150)
        {
            int playerXp = PlayerPrefs.GetInt("PlayerXP");
            playerXp = playerXp - 150;
            PlayerPrefs.SetInt("PlayerXP", playerXp);
            protectBonus = protectBonus + 1;
            PlayerPrefs.SetInt("ProtectBonus", protectBonus);
            sucess = true;
        }
        if (!sucess)
        {
            warningSign.GetComponentInChildren<Text>(true).text = currentLang[19];
        }
        else
        {
            warningSign.GetComponentInChildren<Text>(true).text = currentLang[20];
        }
        warningSign.SetActive(true);
    }

    /// <summary>
    /// Returns from the store to the in-game UI. Any warning message is left as it is.
    /// </summary>
    public void clickedBack()
    {
        allUI.SetActive(true);
        storeUI.SetActive(false);

    }
}
