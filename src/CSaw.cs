using UnityEngine;

public class CSaw : MonoBehaviour
{
    public int speed = 50;
    public int damageAmount = 10;
    void Start()
    {

    }

    /// <summary>
    /// speed is in degrees per second, so 50 makes one full turn in 7.2 seconds.
    /// </summary>
    void Update()
    {
        //amount of rotation around the Z axis times speed times deltatime.
        transform.Rotate(0, 0, speed * Time.deltaTime);
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        // Only objects tagged "Player" are hurt, and the damage goes through CameraFollow on the
        // main camera.
        if (other.gameObject.tag == "Player")
            //when the circular saw makes contact with a player, it reduces the serface tension (i.e. the water drop is smaller) when you're not whisper
            Camera.main.GetComponent<CameraFollow>().ReduceWater(damageAmount);

    }
}
