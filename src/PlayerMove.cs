/*
 * Moves the player between fixed lanes along x. goToLeft and goToRight move a lane counter within
 * ±gridInterval of the start, set the target x to fixedStartPos + currLine * gridSize, and pick a
 * direction. Update slides the player toward that target at moveSpeed. When the target is passed,
 * Update stops and raises playerHasMoved with the player object. On death, sideways movement
 * stops, Die plays and the body is then dropped to y -1.8. protectLayer toggles the shield and the
 * isProtected flag, which SimpleAnimScript checks on contact.
 */
using UnityEngine;

public class PlayerMove : MonoBehaviour {
    public delegate void playerMoveEvent(GameObject player);
    public event playerMoveEvent playerHasMoved;
    public float moveSpeed = 10.0f;
    public float gridSize = 10.0f;
    public int gridInterval = 2;
    private float maxLeftXPosition;
    private float maxRightXPosition;
    private float fixedStartPos;
    private float yAxisPos;
    private float zAxisPos;
    private float posToGo;
    private float currPos;
    private int currLine;
    /// <summary>
    /// Set by dieAnimation. Pawns and bonuses read it to ignore a dead player.
    /// </summary>
    public bool playerIsDead;
    public GameObject protectPrefab;
    public bool isProtected;

    private enum selectionEnums{RIGHT,LEFT,STOP,MOVE,NONE};
	private selectionEnums playerEnum = selectionEnums.NONE;
	private Animation playerAnims;
    private GameObject thisObject;

    void Start()
    {
        thisObject = gameObject;
        playerAnims = gameObject.GetComponent<Animation>();
        // Speeds up the run clip and slows the menu idle. Both clips are expected on the Animation
        // component.
        playerAnims["Run"].speed = 1.5f;
        playerAnims["IdleMenu"].speed = 0.7f;
        yAxisPos = thisObject.transform.position.y;
        zAxisPos = thisObject.transform.position.z;
        currPos = thisObject.transform.position.x;
        fixedStartPos = thisObject.transform.position.x;
        // The bounds are gridInterval lanes on each side of the start. With the defaults 2 and 10
        // and a start x of 0, they are 20 and -20.
        maxLeftXPosition = (gridInterval * gridSize) + thisObject.transform.position.x;
        maxRightXPosition = -1 * ((gridInterval * gridSize) - thisObject.transform.position.x);
    }

    public void dieAnimation()
    {
        if (!playerIsDead)
        {
            playerIsDead = true;
            thisObject.transform.position = new Vector3(thisObject.transform.position.x, thisObject.transform.position.y, thisObject.transform.position.z);
            playerAnims.Play("Die");
        }
    }

    public void protectLayer(bool protect)
    {
        if (protect)
        {
            protectPrefab.SetActive(true);
            isProtected = true;
        }
        else {
            protectPrefab.SetActive(false);
            isProtected = false;
        }
    }

    void Update()
    {
        // Lane movement is frozen once the player is dead.
        if (!playerIsDead)
        {
            if (playerEnum == selectionEnums.RIGHT)
            {
                // Moving right lowers x. The position is not snapped to posToGo, so it can end up
                // to one frame's step past the target.
                if (currPos > posToGo)
                {
                    thisObject.transform.position = new Vector3(thisObject.transform.position.x - moveSpeed * Time.deltaTime, thisObject.transform.position.y, thisObject.transform.position.z);
                }
                else {
                    playerEnum = selectionEnums.NONE;
                    // The state returns to NONE, so the event fires once per finished move.
                    if (playerHasMoved != null)
                    {
                        playerHasMoved(thisObject);
                    }
                }
            }
            else if (playerEnum == selectionEnums.LEFT)
            {
                if (currPos < posToGo)
                {
                    thisObject.transform.position = new Vector3(thisObject.transform.position.x + moveSpeed * Time.deltaTime, thisObject.transform.position.y, thisObject.transform.position.z);
                }
                else {
                    playerEnum = selectionEnums.NONE;
                    if (playerHasMoved != null)
                    {
                        playerHasMoved(thisObject);
                    }
                }
            }
            // Stores the post-move x for the next frame's comparison.
            currPos = thisObject.transform.position.x;
        }
        else {
            // After Die finishes, y is pinned to -1.8 every frame.
            if (!playerAnims.isPlaying)
            {
                thisObject.transform.position = new Vector3(thisObject.transform.position.x, -1.8f, thisObject.transform.position.z);
            }
        }
    }

    public void goToLeft()
    {
        // The guard tests the target, not the current x, so presses during a move stack up. With
        // the defaults from x 0, the targets become 10 and then 20, and a third press is refused
        // because 20 is not below 20.
        if (posToGo < maxLeftXPosition)
        {
            currLine++;
            playerEnum = selectionEnums.LEFT;
            posToGo = fixedStartPos + currLine * gridSize;
        }
    }

    public void goToRight()
    {
        // Mirror of goToLeft, so the lowest lane is -gridInterval.
        if (posToGo > maxRightXPosition)
        {
            currLine--;
            playerEnum = selectionEnums.RIGHT;
            posToGo = fixedStartPos + currLine * gridSize;
        }
    }
}
