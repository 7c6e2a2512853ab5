/*
 * Drives a collectable bonus that travels forward and shows one of three child models chosen by
 * setType. When it comes within 3 units on x and 5 on z of a living player, it raises
 * bonusColl(true, type), hides itself and cancels its timer. Otherwise, after destroyTime seconds
 * it raises bonusDoneMove and deactivates. Subscribing to PlayerMove.playerHasMoved keeps
 * playerObject current.
 */
using UnityEngine;

public class PowerupBonus : MonoBehaviour {
    public delegate void bonusDoneMoving(GameObject gameobj);
    public delegate void bonusCollected(bool success, GameManager.PowerUpBonus type);
    public event bonusDoneMoving bonusDoneMove;
    public event bonusCollected bonusColl;
    public GameObject ProtectObject;
    public GameObject KillAllObject;
    public GameObject XPBonusObjec;
    public GameObject playerObject;
    private bool collected;
    private float fixedPawnSpeed;
    public GameManager.PowerUpBonus type;
    private Animation anim;
    private GameObject pawnObject;
    public float PawnSpeed = 1f;
    public int destroyTime = 2;

    void Start()
    {
        anim = GetComponentInChildren<Animation>();
        pawnObject = gameObject;
        // 280 divided by the default speed of 1 gives 280 seconds. The value is taken once here
        // and reused by restart.
        destroyTime = (int)(280 / PawnSpeed); if (playerObject != null)
        {
            // playerObject must be assigned before Start, because Update reads its position every
            // frame.
            playerObject.GetComponent<PlayerMove>().playerHasMoved += playerMoved;
        }
        fixedPawnSpeed = PawnSpeed;
        Invoke("setObjectToQueue", destroyTime);
    }

    public void setType(GameManager.PowerUpBonus newType)
    {
        type = newType;
        // A type matching none of the branches leaves the child models as they were.
        if(type == GameManager.PowerUpBonus.KILLALL)
        {
            KillAllObject.SetActive(true);
            ProtectObject.SetActive(false);
            XPBonusObjec.SetActive(false);
        } else if(type == GameManager.PowerUpBonus.PROTECT)
        {
            KillAllObject.SetActive(false);
            ProtectObject.SetActive(true);
            XPBonusObjec.SetActive(false);
        } else if (type == GameManager.PowerUpBonus.MOREXP)
        {
            KillAllObject.SetActive(false);
            ProtectObject.SetActive(false);
            XPBonusObjec.SetActive(true);
        }
    }

    private void playerMoved(GameObject player)
    {
        if (player != null)
        {
            playerObject = player;
        }
    }

    public void restart()
    {
        anim.enabled = true;
        collected = false;
        // Clears the collected flag and turns the animation back on, then re-arms the timer with
        // the stored destroyTime.
        Invoke("setObjectToQueue", destroyTime);
    }

    private void setObjectToQueue()
    {
        if (bonusDoneMove != null)
        {
            bonusDoneMove(gameObject);
        }
        gameObject.SetActive(false);
        // The animation is stopped and disabled here, and restart re-enables it.
        anim.Stop();
        anim.enabled = false;

    }

    void Update()
    {
        if (pawnObject.active)
        {
            // The pickup area is |dx| < 3 and |dz| < 5. For example, a bonus at x 2 with the
            // player at x 0 passes the x test.
            if (Mathf.Abs(pawnObject.transform.position.x - playerObject.transform.position.x) < 3)
            {
                // Nothing is collected while no listener is subscribed to bonusColl.
                if (Mathf.Abs(pawnObject.transform.position.z - playerObject.transform.position.z) < 5 && bonusColl != null)
                {
                    if (collected == false && playerObject.GetComponent<PlayerMove>().playerIsDead == false)
                    {
                        collected = true;
                        bonusColl(true,type);
                        gameObject.SetActive(false);
                        // Cancels the pending setObjectToQueue, so bonusDoneMove is not raised for
                        // a collected bonus.
                        CancelInvoke();
                    }
                }
            }
            // A collected bonus stops moving.
            if (!collected)
            {
                pawnObject.transform.Translate(Vector3.forward * PawnSpeed * Time.deltaTime);
            }
        }
    }
}
