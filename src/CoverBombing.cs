using UnityEngine;
using System.Collections;

public class CoverBombing : MonoBehaviour {

    //Our array of objects to spawn
    public GameObject[] ObjectsToSpawn;

    //Our array of points to spawn objects around
    public GameObject[] PointsToSpawn;
    /// <summary>
    /// Index of the next point in PointsToSpawn. It survives between Spawn calls and goes back to 0
    /// after the last point.
    /// </summary>
    int nowPointNum;

    public float stateTime {
        get { return 6;
        }
    }
    private ArrayList spawnedObj = new ArrayList();
    /// <summary>
    /// Starts a chain that drops one object per point, 0.2 seconds apart. With 5 points the chain
    /// takes about 1 second.
    /// </summary>
    public void Spawn()
    {
        addOneBomb();
    }
    private void addOneBomb(){
        // Once past the last point the chain stops and the index resets, so the next Spawn starts
        // again at the first point.
        if (nowPointNum >= PointsToSpawn.Length){
            nowPointNum = 0;
            return;
        }
        // ObjectsToSpawn must not be empty. The object appears 20 units above its point and falls
        // onto it.
        GameObject obj = (GameObject)Instantiate(ObjectsToSpawn[Random.Range(0, ObjectsToSpawn.Length)],
            //set the points position to spawn the game object at
            PointsToSpawn[nowPointNum].transform.position + new Vector3(0, 20, 0),
            transform.rotation);
            obj.transform.parent = transform.parent;
        StartCoroutine(WaitForAdd());
        nowPointNum++;
        
    }
    IEnumerator WaitForAdd()
    {
        yield return new WaitForSeconds(0.2f);
        addOneBomb();

    }
}
