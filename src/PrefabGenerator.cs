/*
 * Spawns pawns from this object's position on a repeating timer and clones the environment prefabs
 * on a second timer. Pawn lanes are random multiples of 19 units around the spawner. Two draws in
 * ten produce a row of four adjacent pawns instead of one. The sun light is rotated every frame.
 */
using UnityEngine;

public class PrefabGenerator : MonoBehaviour {
    //Objeyle append etmek istediğimiz prefab.
    public GameObject ObjectWhichGonnaSpawn;
    public float startTime = 1f;
    public float repeatTime = 2f;
    public float repeatTimeEnviro = 4f;
    public GameObject[] objectArrayEnvironment;
    public int rangeInterval = 2;
    public GameObject sunLight;

    void Start()
    {
        // The first pawn appears after startTime seconds, then one every repeatTime seconds.
        InvokeRepeating("CreatePrefabPawn", startTime, repeatTime);
        // Environment clones appear after repeatTimeEnviro seconds and then repeat at that same
        // interval.
        InvokeRepeating("CreateEnvironment", repeatTimeEnviro, repeatTimeEnviro);
    }

    private void CreateEnvironment() {
        foreach (GameObject thisObject in objectArrayEnvironment)
        {
            GameObject clone = Instantiate(thisObject);
            // Each clone is placed 200 units lower on z than its prefab's own position.
            clone.transform.position = new Vector3(clone.transform.position.x, clone.transform.position.y, clone.transform.position.z - 200f);
        }
    }

    //Burda prefabimiz oluşturalım...
    void CreatePrefabPawn() {
        // The integer Range excludes its maximum, giving 0 to 9. Only 5 or 6 trigger a row, which
        // is a 20% chance.
        int randomIntSpecialChance = Random.Range(0,10);
        if (randomIntSpecialChance == 5 || randomIntSpecialChance == 6)
        {
            // Range(-2, 2) yields -2 to 1, so the offsets are -38, -19, 0 or 19. At -38, the four
            // clones sit at -38, -19, 0 and 19.
            float laneOffset = Random.Range(-1 * rangeInterval, rangeInterval) * 19f;
            //Clone1,2,3,4;
            var thisClone1 = Instantiate(ObjectWhichGonnaSpawn);
            thisClone1.transform.position = new Vector3(gameObject.transform.position.x + laneOffset, gameObject.transform.position.y, gameObject.transform.position.z);
            var thisClone2 = Instantiate(ObjectWhichGonnaSpawn);
            thisClone2.transform.position = new Vector3(thisClone1.transform.position.x + 19f, thisClone1.transform.position.y, thisClone1.transform.position.z);
            var thisClone3 = Instantiate(ObjectWhichGonnaSpawn);
            thisClone3.transform.position = new Vector3(thisClone2.transform.position.x + 19f, thisClone2.transform.position.y, thisClone2.transform.position.z);
            var thisClone4 = Instantiate(ObjectWhichGonnaSpawn);
            thisClone4.transform.position = new Vector3(thisClone3.transform.position.x + 19f, thisClone3.transform.position.y, thisClone3.transform.position.z);
        }
        else {
            var thisClone = Instantiate(ObjectWhichGonnaSpawn);
            // Same lane choice as above, for a single pawn.
            thisClone.transform.position = new Vector3(gameObject.transform.position.x + Random.Range(-1 * rangeInterval, rangeInterval) * 19f, gameObject.transform.position.y, gameObject.transform.position.z);
        }
    }

    void Update()
    {
        // Rotates by a fixed amount each frame, with no deltaTime factor.
        sunLight.transform.Rotate(new Vector3(1, 0.5f, 0));
    }
}
