/*
 * Draws three 50-pixel texture buttons each frame with immediate-mode GUI: move left and move
 * right at the bottom-left and jump at the bottom-right.
 */
using UnityEngine;

public class Controls : MonoBehaviour
{
    public Texture2D leftTexture;
    public Texture2D rightTexture;
    public Texture2D jumpTexture;

    void OnGUI()
    {
        // Positions are measured from the bottom edge, so every button sits 10 pixels above it at
        // any resolution.
        if (GUI.Button(new Rect(20, Screen.height - 60, 50, 50), leftTexture))          // MOVE LEFT
        {
            
        }
        if (GUI.Button(new Rect(80, Screen.height - 60, 50, 50), rightTexture))         // MOVE RIGHT
        {
            
        }
        if (GUI.Button(new Rect(Screen.width - 80, Screen.height - 60, 50, 50), jumpTexture))     // JUMP
        {

        }
    }
}
