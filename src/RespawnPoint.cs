/*
 * Marks a trigger zone as a checkpoint. When the player's central collider enters, it stores its
 * position as the camera's FurthestRespawnPoint, takes the active color, returns every other
 * tagged checkpoint to defColor and plays a sound. It also removes its child particle system.
 * Awake fixes the tag and trigger setting before Start collects the tagged objects.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class RespawnPoint : MonoBehaviour
{
    #region public params
    public AudioClip RespawnPointSound;
    
    public Color activeColor = Color.green;
    public float activeColorOpacity = 0.4f;
    #endregion

    /// <summary>
    /// This checkpoint's own starting color, which is also put on the other checkpoints when this
    /// one activates.
    /// </summary>
    private Color defColor;
    private GameObject[] respawnPoints;

    private void Awake()
    {
        // Done in Awake, so the Start of every checkpoint sees all the tagged points.
        if (this.tag != "RespawnPoint")
        {
            this.tag = "RespawnPoint";
            Debug.LogWarning(
                "'Checkpoint' script attached to object without the 'RespawnPoint' tag, tag has been assigned automatically",
                transform);
        }

        this.GetComponent<Collider2D>().isTrigger = true;

        if (this.GetComponent<Renderer>())
        {
            this.defColor = this.GetComponent<Renderer>().material.color;
        }

        // The opacity replaces the alpha of the active color.
        this.activeColor.a = this.activeColorOpacity;
    }

    private void Start()
    {
        respawnPoints = GameObject.FindGameObjectsWithTag("RespawnPoint");
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.transform.tag == "Player")
        {
            // ignore colliders other than the player's central point
            GameObject playerGo = GameObject.FindWithTag("Player");
            // When the player uses LiquidMovement, only its central point's collider counts.
            if (playerGo.GetComponent<LiquidMovement>() && other != playerGo.GetComponent<LiquidMovement>().m_JellySprite.CentralPoint.Collider2D)
                return;
            // store the respawn position for the camera
            Camera.main.GetComponent<CameraFollow>().FurthestRespawnPoint = this.transform.position;
            // activate vizual effect
            if (this.GetComponent<Renderer>() && this.GetComponent<Renderer>().material.color != this.activeColor)
            {
                // The color check means the recoloring and the sound happen only when switching to
                // this point; the position is stored on every entry.
                foreach (var rp in respawnPoints)
                {
                    if (rp.GetComponent<Renderer>())
                        rp.GetComponent<Renderer>().material.color = defColor;
                }

                if (RespawnPointSound)
                    AudioManager.Instance.SoundSource.PlayOneShot(RespawnPointSound);
                    
                this.GetComponent<Renderer>().material.color = this.activeColor;
            }

            if (this.GetComponentInChildren<ParticleSystem>())
                Destroy(this.GetComponentInChildren<ParticleSystem>());
        }
    }
}
