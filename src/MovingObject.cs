/*
 * Pushes this rigidbody with a one-shot impulse per attack number, then damps and freezes it in
 * physics steps.
 */
using UnityEngine;
using UnityEngine.UI;

public class MovingObject : MonoBehaviour
{
    float LastHitNum;
	public Rigidbody m_Rigidbody;
	bool ifImpulse;
	
	// Импульс для удара кубом
	Vector3 ImpulseForce = Vector3.zero;
    public float ImpulseForceKoef = 0.7f;
    Vector3 velosity = Vector3.zero;

	void Awake ()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
    }
	
   
	public void addImpulse (Vector3 someVec, float attackNum)
    {
        // The same attackNum twice in a row is ignored, so one attack hits once.
        if (LastHitNum != attackNum)
        {
            LastHitNum = attackNum;
        }
        else
        {
            return;
        }

		ImpulseForce = someVec*30;

		ifImpulse = true;
    }
	
    void Update ()
    {

    }
	void FixedUpdate()
    {
		
		// Slow bodies become kinematic; a pending impulse below undoes this in the same step.
		if (Mathf.Abs (m_Rigidbody.velocity.magnitude)<1)
		{
            m_Rigidbody.isKinematic = true;
        }
		
		// With 0.7, a speed of 10 becomes 7, then 4.9.
		m_Rigidbody.velocity = m_Rigidbody.velocity * ImpulseForceKoef;

		if (ifImpulse)
        {
			print("addImpulse");
			m_Rigidbody.velocity=Vector3.zero;
			m_Rigidbody.isKinematic = false;
            m_Rigidbody.AddForce( ImpulseForce, ForceMode.Impulse );
            ifImpulse = false;
		}
    }
}
