using UnityEngine;

public class JumpsSystem : MonoBehaviour
{

    public int nowJumpNum;
    public Door[] jumpsObj;

    /// <summary>
    /// Hands out the doors in order. A call after the last one goes past the end of jumpsObj and
    /// throws.
    /// </summary>
    public Door GetNewDoor()
    {
        nowJumpNum++;
        return jumpsObj[nowJumpNum-1];
    }


    // Update is called once per frame
    void Update()
    {
        
    }
}
