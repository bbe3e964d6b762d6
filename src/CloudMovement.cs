using UnityEngine;

/// <summary>
/// Cloud form: floats (its body has no gravity) and flies where the stick points, in any
/// direction, pushed by force with its speed capped.
/// </summary>
public class CloudMovement : MonoBehaviour {

    public float moveForce = 100f;
    public float maxSpeed = 10f;

    // Use this for initialization
    void Start()
    {
        // The cloud passes through layer 20; the jelly and the ice turn that collision back on.
        Physics2D.IgnoreLayerCollision(20, 8);
    }

    // Update is called once per frame
    void Update()
    {
        // Time is zero so skip update...
        if (Time.timeScale == 0.0f)
        {
            return;
        }

        // Touch and keyboard axes are added, as in the other forms.
        Vector2 direction = new Vector2(CFInput.GetAxisRaw("Horizontal") + Input.GetAxisRaw("Horizontal"),
            CFInput.GetAxisRaw("Vertical") + Input.GetAxisRaw("Vertical"));
        Rigidbody2D body = GetComponent<Rigidbody2D>();
        body.AddForce(direction * moveForce * Time.deltaTime);

        // The cap is on the whole speed, so flying diagonally is no faster.
        if (body.velocity.magnitude > maxSpeed)
        {
            body.velocity = body.velocity.normalized * maxSpeed;
        }
    }
}
