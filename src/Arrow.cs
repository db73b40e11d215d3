/*
 * Straight-flying projectile: after an optional start delay it moves each frame along velosity,
 * then either expires when BulletTime runs out or is removed on a wall through CheckWall.
 */
using UnityEngine;

public class Arrow : BaseMagic
{
    public bool ifTimerBullet;
    public float BulletTime;
    override public void Update()
    {
        if (timerBeforeMove > 0)
        {
            timerBeforeMove -= Time.deltaTime;
            return;
        }
        // Koef is 1 when deltaTime equals the constant and 2 when it is twice that, so speed is
        // the distance per step of that length.
        float Koef = Time.deltaTime / 0.01656635f;
        transform.position += velosity * speed * Koef;
        if (ifTimerBullet)
        {
            BulletTime -= Time.deltaTime;
            if (BulletTime < 0)
            {
                Destroy(gameObject);
            }
        }
        else
        {
            CheckWall();
        }
    }
    /// <summary>
    /// Jumps ahead as if someTime had passed, with the same expiry and wall rules as Update but
    /// ignoring timerBeforeMove.
    /// </summary>
    public void SetPossAfterTime(float someTime)
    {
        float Koef = someTime / 0.01656635f;
        transform.position += velosity * speed * Koef;
        if (ifTimerBullet)
        {
            BulletTime -= someTime;
            if (BulletTime < 0)
            {
                Destroy(gameObject);
            }
        }
        else
        {
            CheckWall();
        }
    }
}
