/*
 * Controls an enemy soldier that can be mounted. Update moves it forward and checks contact with
 * the player (|dx| < 3, |dz| < 5). On contact it raises hitPlayer(true) for an unprotected player
 * or hitPlayer(false) for a protected one, then plays its attack. kill plays the death clip and
 * drops an arrow mesh. After destroyTime seconds, setObjectToQueue passes the pawn and its horse
 * to pawnDoneMove and deactivates it. restart rebuilds the flags, clip names and speed for reuse.
 */
using UnityEngine;

public class SimpleAnimScript : MonoBehaviour {
    public delegate void pawnDoneMoving(GameObject gameobj, GameObject horseObj);
    public delegate void pawnHitPlayer(bool success);
    public event pawnDoneMoving pawnDoneMove;
    public event pawnHitPlayer hitPlayer;
    public GameObject playerObject;
    public GameObject arrowMesh;
    public GameObject horse;
    /// <summary>
    /// killedPlayer marks that contact has been handled. hittedPlayer marks that the contact hit an
    /// unprotected player, and only that stops the pawn moving.
    /// </summary>
    private bool killedPlayer;
    private bool hittedPlayer;
    private bool pawnKilled;
    private bool arrowDone;
    public bool isHorseman;
    public float fixedPawnSpeed;
    public float fixedHorsemanSpeed;
    private Vector3 arrowPos;
    private Animation anim;
    private GameObject pawnObject;
    public float PawnSpeed = 1f;
    public int destroyTime = 2;
    private float fixedNumberForDestroy = 240f;
    /// <summary>
    /// These clip names are swapped to the riding clips by setHorseman and restored in restart's
    /// foot branch.
    /// </summary>
    private string runAnimText = "Run";
    private string attackAnimText = "Attack";
    private string dieAnimText = "Die";

    void Start()
    {
        anim = GetComponent<Animation>();
        pawnObject = gameObject;
        // The component is expected to carry all six clips.
        anim["Run"].speed = 1.7f;
        anim["Idle"].speed = 0.5f;
        anim["Attack"].speed = 1.2f;
        anim["Salute"].speed = 0.8f;
        anim["Die"].speed = 1.2f;
        anim["Ride"].speed = 1.4f;
        // The first lifetime uses 280 while later recalculations use fixedNumberForDestroy. At
        // speed 1 that is 280 seconds at first and 240 after a restart.
        destroyTime = (int)(280 / PawnSpeed);
        if (playerObject != null) { 
            playerObject.GetComponent<PlayerMove>().playerHasMoved += playerMoved;
        }
        // Records the arrow's height and depth so restart can put it back above the pawn's current
        // x.
        arrowPos = arrowMesh.transform.position;
        arrowMesh.SetActive(false);
        // Stores the foot speed so setHorsemanSpeed(false) can restore it.
        fixedPawnSpeed = PawnSpeed;
        Invoke("setObjectToQueue", destroyTime);
    }

    public void setHorseman(GameObject horseMesh)
    {
        isHorseman = true;
        horse = horseMesh;
        horse.SetActive(true);
        runAnimText = "Ride";
        attackAnimText = "RideAttack";
        dieAnimText = "RideDie";
        // anim may still be null when this runs before Start, for example right after Instantiate.
        if (anim == null) {
            anim = GetComponent<Animation>(); 
        }
        anim.CrossFade(runAnimText);
        setHorsemanSpeed(true);
        // The horse needs an Animation component with a HorseRun clip.
        horse.GetComponent<Animation>()["HorseRun"].speed = 1.7f;
    }

    private void playerMoved(GameObject player)
    {
        if (player != null)
        {
            playerObject = player;
        }
    }

    public void setHorsemanSpeed(bool isHorseman){
        if (isHorseman)
        {
            PawnSpeed = fixedHorsemanSpeed;
            anim[runAnimText].speed = 1.4f;
        }
        else {
            PawnSpeed = fixedPawnSpeed;
            anim[runAnimText].speed = 1.7f;
        }
        // For example, a horseman speed of 21 gives 240 / 21 = 11.43, which truncates to 11
        // seconds.
        destroyTime = (int)(fixedNumberForDestroy / PawnSpeed);
    }

    public void changeSpeed(float speedAddVal)
    {
        PawnSpeed += speedAddVal;
        fixedPawnSpeed += speedAddVal;
        // Keeps the mounted speed 20 above the foot speed. A foot speed of 3 gives a horseman
        // speed of 23.
        fixedHorsemanSpeed = fixedPawnSpeed + 20f;
        // The run clip speeds up by a fifth of the increment, so +5 adds 1.
        anim[runAnimText].speed += speedAddVal / 5;
        destroyTime = (int)(fixedNumberForDestroy / PawnSpeed);
    }

    public void setSpeed(float speedAddVal)
    {
        PawnSpeed = speedAddVal;
        fixedPawnSpeed = PawnSpeed;
        fixedHorsemanSpeed = fixedPawnSpeed + 20f;
        if (anim != null && anim[runAnimText] != null)
        {
            // Adds to the clip's current speed instead of assigning it, so repeated calls
            // accumulate.
            anim[runAnimText].speed += speedAddVal / 5;
        }
        destroyTime = (int)(fixedNumberForDestroy / PawnSpeed);
    }

    public void restart()
    {
        anim.enabled = true;
        arrowMesh.transform.position = new Vector3(gameObject.transform.position.x, arrowPos.y, arrowPos.z);
        destroyTime = (int)(fixedNumberForDestroy / PawnSpeed);
        // setObjectToQueue clears isHorseman when a listener exists, so a recycled pawn returns on
        // foot unless setHorseman is called again.
        if (isHorseman)
        {
            anim.CrossFade(runAnimText);
            setHorsemanSpeed(true);
            horse.SetActive(true);
            PawnSpeed = fixedHorsemanSpeed;
        }
        else {
            // Restores the foot clip names that setHorseman replaced.
            runAnimText = "Run";
            attackAnimText = "Attack";
            dieAnimText = "Die";
            setHorsemanSpeed(false);
            if (horse != null)
            {
                horse.SetActive(false);
            }
        }
        // Hides the arrow and clears every flag so a reused pawn can hit and be killed again.
        arrowMesh.SetActive(false);
        pawnKilled = false;
        arrowDone = false;
        killedPlayer = false;
        hittedPlayer = false;
        Invoke("setObjectToQueue", destroyTime);
    }

    public void kill() {
        // Only the first kill plays the death clip. The arrow then becomes visible and falls in
        // Update.
        if (pawnKilled == false)
        {
            pawnKilled = true;
           
            anim.CrossFade(dieAnimText);
            arrowMesh.SetActive(true);
        }
    }

    private void setObjectToQueue()
    {
        if (pawnDoneMove != null)
        {
            if (isHorseman)
            {
                // The horse is hidden and handed to the listener so it can be pooled with the
                // pawn.
                horse.SetActive(false);
                isHorseman = false;
                pawnDoneMove(gameObject, horse);
            }
            else {
                pawnDoneMove(gameObject, null);
            }
        }
        
        gameObject.SetActive(false);
        anim.Stop();
        anim.enabled = false;
    }

    void Update()
    {
        if (pawnObject.active)
        {
            // Killed pawns never attack.
            if (pawnKilled == false)
            {
                if (Mathf.Abs(pawnObject.transform.position.x - playerObject.transform.position.x) < 3)
                {
                    if (Mathf.Abs(pawnObject.transform.position.z - playerObject.transform.position.z) < 5 && hitPlayer != null)
                    {
                        // Contact is handled once per life, and never against a dead player.
                        if (killedPlayer == false && playerObject.GetComponent<PlayerMove>().playerIsDead == false)
                        {
                            if (playerObject.GetComponent<PlayerMove>().isProtected == false)
                            {
                                hitPlayer(true);
                                killedPlayer = true;
                                hittedPlayer = true;
                            }
                            else
                            {
                                // With a protected player, hittedPlayer stays false, so the pawn
                                // keeps advancing past.
                                hitPlayer(false);
                                killedPlayer = true;
                            }
                            anim.CrossFade(attackAnimText);
                            if (isHorseman == true)
                            {
                                horse.GetComponent<Animation>().CrossFade("HorseIdle");
                            }
                        }
                        // When a clip ends while the pawn is still in range, riders replay the
                        // attack and foot soldiers idle.
                        if (!anim.isPlaying)
                        {
                            if (isHorseman == true)
                            {
                                anim.CrossFade(attackAnimText);
                            }
                            else {
                                anim.CrossFade("Idle");
                            }
                        }
                    }
                }
            }
            // Re-shows the horse if it has been hidden while the pawn is mounted.
            if (horse != null && isHorseman == true && !horse.active)
            {
                horse.SetActive(true);
            }
            if (pawnKilled == true && arrowDone == false)
            {
                // The arrow drops at the pawn's speed until it falls below y 2.5.
                arrowMesh.transform.Translate(Vector3.down * PawnSpeed * Time.deltaTime);
            }
            if (arrowMesh.transform.position.y < 2.5 && arrowDone == false)
            {
                arrowDone = true;
            }
            // hittedPlayer is only ever set together with killedPlayer, so this test is true
            // exactly when hittedPlayer is false.
            if (killedPlayer == false || (killedPlayer == true && hittedPlayer == false))
            {
                pawnObject.transform.Translate(Vector3.forward * PawnSpeed * Time.deltaTime);
                if (isHorseman == true)
                {
                    // The horse is a separate object and is moved in step with the rider.
                    horse.transform.Translate(Vector3.forward * PawnSpeed * Time.deltaTime);
                }
            }
        }
    }
}
