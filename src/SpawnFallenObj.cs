using System.Collections;

using UnityEngine;

public class SpawnFallenObj : MonoBehaviour {

    //Our array of objects to spawn
    public GameObject[] ObjectsToSpawn;

    //Our array of points to spawn objects around
    public GameObject[] PointsToSpawn;

    /// <summary>
    /// Length of this spawn state in seconds.
    /// </summary>
    public float stateTime {
        get { return 2;
        }
    }
    private ArrayList spawnedObj = new ArrayList();
    /// <summary>
    /// Clears the previous batch first, so at most one batch from this spawner exists at a time.
    /// </summary>
    public void Spawn()
    {
        DestroyAllObj();
        for (int i = 0; i < PointsToSpawn.Length; i++)
        {
            //create a new random number which can be in between 0 and our objects to spawn length
            //create a game object of our ObjectsToSpawn based off the random number generated
            GameObject obj = (GameObject)Instantiate(ObjectsToSpawn[Random.Range(0, ObjectsToSpawn.Length)],
            //set the points position to spawn the game object at
            PointsToSpawn[i].transform.position + new Vector3(0, 20, 0),
            transform.rotation);
            obj.transform.parent = transform.parent;
            // Each object is tracked so the next Spawn or DestroyAllObj can remove it.
            spawnedObj.Add(obj);
        }
    }
    public void DestroyAllObj(){
        for (int i = 0; i < spawnedObj.Count; i++){
            Destroy((GameObject)spawnedObj[i]);
        }
        // Replaced rather than cleared. Entries already destroyed elsewhere are simply dropped.
        spawnedObj = new ArrayList();
    }
}
