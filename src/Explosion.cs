using UnityEngine;

/// <summary>
/// Shakes the camera and plays its sound on spawn; Destroy() is public so it can be called on this
/// explosion when it ends.
/// </summary>
public class Explosion : MonoBehaviour
{
    [SerializeField] private AudioClip explosionSound;
    
    // Start is called before the first frame update
    void Start()
    {
        PlayerCamera.Instance.Shake(); 
        if (explosionSound)
        {
            AudioManager.Instance.SoundSource.PlayOneShot(explosionSound);
        }
    }

    public void Destroy()
    {
        Destroy(gameObject);
    }
}
