/*
 * Moves an object by a scaled share of the camera's movement each frame, to make a parallax layer.
 * HorizontalSpeed scales the x motion and VerticalSpeed scales the z motion.
 * MoveInOppositeDirection flips the sign. Start sets the reference position from the player and
 * shifts the child objects once. After that, Update applies the camera's change since the previous
 * frame.
 */
using UnityEngine;

public class ParallaxElement : MonoBehaviour
{
    public float HorizontalSpeed;
    public float VerticalSpeed;
    public bool MoveInOppositeDirection;

    private Vector3 _previousCameraPosition;
    private Vector3 posOnStart;
    private Transform _cameraTransform;

    //Initialize
    private void Awake()
    {
        posOnStart = transform.position;
    }
    void Start()
    {
        _cameraTransform = GameManager.Instance.Camera.gameObject.transform;

        if (GameManager.Instance == null)
        {
            _previousCameraPosition = _cameraTransform.position;
        }
        else
        {
            Transform playerTransform = GameManager.Instance.Player.transform;
            // The player position is read as (x, z, z). Only x and z matter, because the y
            // component is multiplied by 0 later.
            _previousCameraPosition = new Vector3(playerTransform.position.x,playerTransform.position.z,playerTransform.position.z);
        }

        float moveDirectionMultiplier = MoveInOppositeDirection ? -1f : 1f;
        // Each child is moved by its own x and z distance from the reference point, times the
        // speeds, with the sign reversed. For example, a child 10 units right with HorizontalSpeed
        // 0.5 moves 5 units left.
        foreach (Transform t in transform)
            t.position += Vector3.Scale(new Vector3(t.position.x - _previousCameraPosition.x, 0, t.position.z - _previousCameraPosition.z),
                new Vector3(HorizontalSpeed, 0, VerticalSpeed)) * -moveDirectionMultiplier;
        
    }
    
    private Vector3 GetCamPos()
    {
        // Packs the camera position as (x, z, z) to match the reference point. The middle value is
        // ignored by the zero y scale.
        return new Vector3(_cameraTransform.position.x, _cameraTransform.position.z, _cameraTransform.position.z);
    }

    void Update()
    {

        if (Application.isPlaying == false) return; //Makes objects stay in place in editor
        
        // This is the camera's x and z change since the last frame. For example, a 2-unit camera
        // move in x with HorizontalSpeed 0.5 moves the element 1 unit, or -1 when opposite.
        Vector3 tmp = GetCamPos() - _previousCameraPosition;
        float moveDirectionMultiplier = MoveInOppositeDirection ? -1f : 1f;
        transform.position += Vector3.Scale(tmp, new Vector3(HorizontalSpeed, 0, VerticalSpeed)) * moveDirectionMultiplier;
        
        // Storing the current camera position makes each frame apply only that frame's delta, not
        // the total distance.
        _previousCameraPosition = GetCamPos();
    }
    
    
}
