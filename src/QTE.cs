/*
 * Base class for quick-time events. It holds the first button, the object that receives the result
 * (backScript) and the input name, with virtual hooks that subclasses override.
 */
using UnityEngine;

public class Qte : MonoBehaviour
{
    
    public GameObject FirstBut;
    public GameObject backScript;
    
    public string butToHit = "Submit";
    
    
    public virtual void Start()
    {
        
    }

    public virtual void PushButton()
    {
        
    }

    public virtual void Update()
    {
        
    }
}
