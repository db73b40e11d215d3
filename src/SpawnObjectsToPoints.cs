using UnityEngine;

public class SpawnObjectsToPoints : MonoBehaviour {

    //Our array of objects to spawn
    public GameObject[] ObjectsToSpawn;

    //Our array of points to spawn objects around
    public GameObject[] PointsToSpawn;

    //update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Length of this spawn state in seconds.
    /// </summary>
    public float stateTime {
        get { return 4;
        }
    }
    /// <summary>
    /// Puts one random object exactly on each point, with no height offset. The objects are not
    /// tracked, and repeated calls add more.
    /// </summary>
    public void Spawn()
    {
        for (int i = 0; i < PointsToSpawn.Length; i++)
        {
            //create a new random number which can be in between 0 and our objects to spawn length
            //create a game object of our ObjectsToSpawn based off the random number generated
            GameObject obj = (GameObject)Instantiate(ObjectsToSpawn[Random.Range(0, ObjectsToSpawn.Length)],
            //set the points position to spawn the game object at
                PointsToSpawn[i].transform.position,
                transform.rotation);
                obj.transform.parent = transform.parent;
        }
    }
   
}
