/*
 * Moves a scenery piece forward at EnvironmentSpeed every frame. After destroyTime seconds it
 * either destroys the piece, when isFirst is set, or raises enviroDoneMove and deactivates it for
 * reuse. The lifetime is 340 divided by the speed, so faster scenery lives shorter. restart
 * re-arms the timer for a reused piece.
 */
using UnityEngine;

public class MoveRocksAndEnvironment : MonoBehaviour {
    public delegate void enviromentDoneMoving(GameObject gameobj);
    public event enviromentDoneMoving enviroDoneMove;
    public bool isFirst;
    private GameObject pawnObject;
    public float EnvironmentSpeed = 0.4f;
    public int destroyTime = 5;
    private float fixedNumberForDestroy = 340f;

    void Start()
    {
        pawnObject = gameObject;
        // At the default 0.4 this gives 850 seconds, and a speed of 2 gives 170. The int cast
        // truncates.
        destroyTime = (int)(fixedNumberForDestroy / EnvironmentSpeed);
        Invoke("setObjectToQueue", destroyTime);
    }

    public void changeSpeed(float speedAddVal)
    {
        EnvironmentSpeed += speedAddVal;
        // The timer already scheduled is not rescheduled. The new lifetime applies from the next
        // restart.
        destroyTime = (int)(fixedNumberForDestroy / EnvironmentSpeed);
    }

    public void setSpeed(float speedAddVal)
    {
        EnvironmentSpeed = speedAddVal;
        destroyTime = (int)(fixedNumberForDestroy / EnvironmentSpeed);
    }

    public void restart()
    {
        Invoke("setObjectToQueue", destroyTime);
    }

    private void setObjectToQueue()
    {
        // Pieces flagged isFirst are destroyed instead of being handed back to a listener.
        if (!isFirst)
        {
            if (enviroDoneMove != null)
            {
                // The listener receives the object before it is deactivated.
                enviroDoneMove(gameObject);
            }
            gameObject.SetActive(false);
        }
        else {
            DestroyObject(gameObject);
        }
    }

    void Update()
    {
        pawnObject.transform.Translate(Vector3.forward * EnvironmentSpeed * Time.deltaTime);
    }
}
