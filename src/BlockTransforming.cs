/*
 * Keeps the block solid only while the player's current state is one of its listed states,
 * otherwise making its collider a trigger; the player passing through the trigger switches off
 * slow motion and blocks state changes until it leaves.
 */
using UnityEngine;

public class BlockTransforming : MonoBehaviour
{
    [SerializeField] private int[] collideStates;
    
    private Collider2D collider;

    private void Awake()
    {
        collider = GetComponent<Collider2D>();
    }

    private void Update()
    {
        // With no states listed, the trigger flag stays as set in the scene.
        if (collideStates.Length == 0)
        {
            return;
        }
        
        bool _isMatch = false;

        for (int i = 0; i < collideStates.Length; i++)
        {
            if (collideStates[i] == (int)PlayerControl.instance.currentState)
            {
                _isMatch = true;
                break;
            }
        }

        // Example: with states {1, 3} and player state 3, the block is solid.
        collider.isTrigger = !_isMatch;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            StatesControl.instance.SlowMotionToggle(false);
            StatesControl.instance.EnableStateChanging(false);
        }
    }
    
    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            // Slow motion is not switched back on here.
            StatesControl.instance.EnableStateChanging(true);
        }
    }
}
