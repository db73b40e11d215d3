/*
 * Spawns someCount bullets here and then destroys itself. By default they are spread evenly over
 * 360 degrees, half the time offset by 45. With ifBuket they form a 120 degree fan centred on 90
 * degrees and are treated as Arrow.
 */
using UnityEngine;

public class ManySideBullets : MonoBehaviour {

	public GameObject bullet;
	int startAngle;

    public bool yRotate = false;
    public bool ifBuket = false;
    public bool ifPauseBeforeMove = false;// спавн и ждёт секунду чтоб понять , двигатся или умереть
	
	
	public void StartBullet(int someCount){
		if(!ifBuket)
			if(Random.value<0.5f) startAngle = 45;
		for(int i =0;i<someCount;i++){
			AddBullet(i+1, someCount);
		}
		
		Destroy(gameObject);
    }
    void AddBullet(int someInt, int someInt2) {
        GameObject obj =  Instantiate(bullet, transform.position, new Quaternion(0,0,0,0)) as GameObject;
        BaseMagic someScript = obj.GetComponent<BaseMagic>();
        Vector3 dir;
        // Example with 3 bullets in a fan: 40i + 30 - 20 gives 50, 90 and 130 degrees.
        if (!ifBuket)
            dir = Quaternion.Euler(0, 360f / someInt2 * someInt + startAngle, 0) * Vector3.right;
        else dir = Quaternion.Euler(0, 120f / someInt2 * someInt+30 - 120f / someInt2/2, 0) * Vector3.right;
        if(yRotate)someScript.setVelosity(dir.normalized);
        else someScript.velosity = dir.normalized;
        if(ifBuket)((Arrow)someScript).SetPossAfterTime(1);
        if(ifPauseBeforeMove)((Arrow)someScript).SetTimerBeforeMove(1);
    }
}
