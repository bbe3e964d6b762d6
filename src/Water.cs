/*
 * A water volume that, while the player is inside, raises drag, lifts player forms other than
 * Water with buoyancy, resets heat, heals once and switches to an underwater audio snapshot.
 * Entering records the player's state and rigidbody and applies resistance; leaving restores the
 * saved drag and caps vertical speed. In the Water state, the jelly sprite's drag and gravity
 * change instead of the rigidbody's, and only the "Water Central Ref Point" object counts as
 * touching. A state change or death while inside removes the resistance.
 */
using UnityEngine;
using UnityEngine.Audio;

public class Water : MonoBehaviour
{
    [SerializeField]
    private float drag = 3f;
    [SerializeField]
    private float angularDrag = 1f;
    [SerializeField]
    private float upForce = 900f;
    [SerializeField]
    private float maxUpSpeed = 5f;
    [SerializeField]
    private float waterStateGravityModifier = 0.5f;
    [SerializeField]
    private float transitionTime = 0.3f;

    [SerializeField]
    private AudioClip fillHealthSound;
    [SerializeField]
    private AudioMixerSnapshot AudioDefaultSnapshot;
    [SerializeField]
    private AudioMixerSnapshot AudioUnderWaterSnapshot;

    /// <summary>
    /// Records which body had resistance applied, so UnsetWaterResistance restores that same body.
    /// </summary>
    private PlayerControl.State lastState;
    private Rigidbody2D currentRigidbody;
    private Collider2D waterCollider;
    private PlayerDamageRegistration playerDamageReg;

    /// <summary>
    /// Never reset, so each water object heals at most once.
    /// </summary>
    private bool playerHealed;
    private bool playerInWater;
    private float origDrag;
    private float origAngDrag;

    private void Start()
    {
        waterCollider = GetComponent<Collider2D>();
        PlayerControl.instance.OnStateChanged += OnPlayerStateChanged;
        PlayerControl.instance.OnPlayerDied += UnsetWaterResistance;
        playerDamageReg = PlayerControl.instance.GetComponent<PlayerDamageRegistration>();
    }

    private void OnDestroy()
    {
        PlayerControl.instance.OnStateChanged -= OnPlayerStateChanged;
        PlayerControl.instance.OnPlayerDied -= UnsetWaterResistance;
    }

    void OnPlayerStateChanged(PlayerControl.State prevState, PlayerControl.State currentState)
    {
        // A state change swaps the player's body, so resistance is removed while lastState still
        // names the body it was applied to.
        if (playerInWater)
        {
            UnsetWaterResistance();
        }
    }

    void SetWaterResistance()
    {
        playerInWater = true;

        if (lastState == PlayerControl.State.Water)
        {
            origDrag = PlayerControl.instance.JellySprite.Drag;
            PlayerControl.instance.JellySprite.Drag = drag;
            PlayerControl.instance.JellySprite.m_GravityScale = waterStateGravityModifier;
            PlayerControl.instance.JellySprite.InitMass();
        }
        else
        {
            // Original drag values are saved so that leaving can restore exactly what the
            // rigidbody had before.
            origDrag = currentRigidbody.drag;
            origAngDrag = currentRigidbody.angularDrag;

            currentRigidbody.drag = drag;
            currentRigidbody.angularDrag = angularDrag;
        }
    }

    void UnsetWaterResistance()
    {
        // The guard makes a second call, for example on death after a state change, do nothing.
        if (!playerInWater)
            return;
        playerInWater = false;

        if (lastState == PlayerControl.State.Water)
        {
            PlayerControl.instance.JellySprite.Drag = origDrag;
            // Jelly gravity is restored to 1, not to a saved value.
            PlayerControl.instance.JellySprite.m_GravityScale = 1;
            PlayerControl.instance.JellySprite.InitMass();
        }
        else
        {
            currentRigidbody.drag = origDrag;
            currentRigidbody.angularDrag = origAngDrag;
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // Ignores non-players, entries while already inside and, in the Water state, any object
        // other than the central reference point.
        if (other.gameObject.tag != "Player" || playerInWater
                || (PlayerControl.instance.currentState == PlayerControl.State.Water && other.gameObject.name != "Water Central Ref Point"))
            return;

        // Entering water clears the accumulated heat time.
        playerDamageReg.HeatTime = 0;
        if (AudioUnderWaterSnapshot)
            AudioUnderWaterSnapshot.TransitionTo(transitionTime);

        // Heals one point only when health is below maximum and this object is tagged "Water".
        if (!playerHealed && playerDamageReg.Health < playerDamageReg.maxHealth && tag == "Water")
        {
            playerDamageReg.FillHealth(1);
            playerHealed = true;
            
            if (fillHealthSound)
                AudioManager.Instance.SoundSource.PlayOneShot(fillHealthSound);
        }

        // The rigidbody is looked up again only when the state has changed or none is cached, so
        // the saved body matches the current form.
        if (lastState != PlayerControl.instance.currentState || currentRigidbody == null)
        {
            lastState = PlayerControl.instance.currentState;
            currentRigidbody = other.gameObject.GetComponent<Rigidbody2D>();
        }
        SetWaterResistance();
        
        if (PlayerControl.instance.currentState != PlayerControl.State.Water)
            Float(other);
    }

    void OnTriggerStay2D(Collider2D other)
    {
        if (other.gameObject.tag != "Player"
         || (PlayerControl.instance.currentState == PlayerControl.State.Water && other.gameObject.name != "Water Central Ref Point"))
            return;

        if (PlayerControl.instance.currentState != PlayerControl.State.Water)
            Float(other);
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.tag != "Player" ||  !playerInWater
         || (PlayerControl.instance.currentState == PlayerControl.State.Water && other.gameObject.name != "Water Central Ref Point"))
            return;

        if (AudioDefaultSnapshot)
            AudioDefaultSnapshot.TransitionTo(transitionTime);
        UnsetWaterResistance();
        // Vertical speed is clamped to 0..3 on exit: a fall at -4 becomes 0, and a rise at 7
        // becomes 3.
        currentRigidbody.velocity = new Vector2(currentRigidbody.velocity.x, Mathf.Clamp(currentRigidbody.velocity.y, 0, 3));
    }

    void Float(Collider2D other)
    {
        // This is the depth of the body's bottom below the water's top in world units, capped at
        // 1; a bottom 0.4 below the surface gets 0.4 of the full force.
        float percentInWater = waterCollider.bounds.max.y - other.bounds.min.y;

        if (percentInWater > 1f)
            percentInWater = 1f;
        
        currentRigidbody.AddForce(Vector3.up * upForce * percentInWater * Time.deltaTime);
        
        // Upward speed is capped at maxUpSpeed after each push, so buoyancy cannot keep
        // accelerating the body.
        if (currentRigidbody.velocity.y > maxUpSpeed)
            currentRigidbody.velocity = new Vector2(currentRigidbody.velocity.x, maxUpSpeed);
    }
}
