using UnityEngine;

public class ButtonTarget : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {
    }
    //this is called when the player collides with the button target, sets the kinematic false for the platform to immediately drop
    public void DoDaThing()
    {
        // Once it is no longer kinematic, physics takes over and gravity drops the platform.
        GetComponent<Rigidbody2D>().isKinematic = false;
    }
}
