/*
 * Sets the fill origin of an assigned Image, defaulting to 0, so UI events can change it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageAccessor : MonoBehaviour
{
    [SerializeField]
    private Image image;

    public void SetImageFillOrigin(int origin = 0)
    {
        image.fillOrigin = origin;
    }
}
