/*
 * Holds the player's item objects and a list of the distinct sprite textures they show. Adding an
 * item also stores its sprite's texture. Removing by name looks the object up in the scene, then
 * drops its texture and its entry. Both lists are created in Start, so no method may be called
 * before Start has run.
 */
using UnityEngine;
using System.Collections.Generic;

public class Inventory : MonoBehaviour {
    
 
    public List<GameObject> Items;
    List<Texture2D> Textures;
    

	// Use this for initialization
	void Start () {
        Items = new List<GameObject>();
        Textures = new List<Texture2D>();
     	
	}

    public List<Texture2D> AllTextures()
    {
        return Textures;
    }

    public void AddTexture(Texture2D tex)
    {
        // Duplicates are skipped, so each texture is stored once even when several items share it.
        if(!Textures.Contains(tex))
        {
            Textures.Add(tex);
        }
    }

    public void RemoveTexture(Texture2D tex)
    {
        if(Textures.Contains(tex))
        {
            Textures.Remove(tex);
        }
    }

    public void AddItem(GameObject item)
    {
        if(!Items.Contains(item))
        {
            Items.Add(item);
            // With children, the first SpriteRenderer in the hierarchy is used, and this may be
            // the root's own; a childless item must have one on the root.
            if (item.transform.childCount > 0)
            {

                Sprite sprite = item.GetComponentInChildren<SpriteRenderer>().sprite;
                Texture2D texture = sprite.texture;
                AddTexture(texture);
            }
            else
            {
                Sprite sprite = item.GetComponent<SpriteRenderer>().sprite;
                Texture2D texture = sprite.texture;
                AddTexture(texture);
            }
        
        }
    }

    public bool HasItemWithName(string itemName)
    {
        // GameObject.Find searches only active objects and returns null when nothing matches.
        GameObject item = GameObject.Find(itemName);
        if(Items.Contains(item))
        {
            return true;
        }
        return false;
    }

    public void RemoveItemWithName(string itemName)
    {
        GameObject item = GameObject.Find(itemName);
        if (item.transform.childCount > 0)
        {

            Sprite sprite = item.GetComponentInChildren<SpriteRenderer>().sprite;
            Texture2D texture = sprite.texture;
            RemoveTexture(texture);
        }
        else
        {
            Sprite sprite = item.GetComponent<SpriteRenderer>().sprite;
            Texture2D texture = sprite.texture;
            RemoveTexture(texture);
        }
        RemoveItem(item);
    }

    public void RemoveItem(GameObject item)
    {
        if(Items.Contains(item))
        {
            Items.Remove(item);
        }
    }

    /// <summary>
    /// Returns the live list, so any change a caller makes alters the inventory.
    /// </summary>
    public List<GameObject> AllItems()
    {
        return Items;
    }

}
