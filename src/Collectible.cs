/*
 * Defines collectible kinds with their score values, plus a bitmask of collected categories whose
 * set flags can be counted.
 */
using System;
using UnityEngine;

public class Collectible {
    public enum CollectibleType { SolarCoin, StarCoin, Key, Rescuee, Treasure, Flora, Fauna, PowerUp };
 
    [Flags]
    public enum CollectiblesCollected { None = 0, Rescuee = 1, Treasure = 2, Fauna = 4, All = Rescuee | Treasure | Fauna};
    
    public CollectibleType Type;
    /// <summary>
    /// Indexed by the CollectibleType ordinal, so its order and length must match that enum.
    /// </summary>
    public static readonly int[] scoreValues = { 10, 50, 0, 100, 250, 150, 150, 0 };
   
    public Collectible (CollectibleType type) {
        Type = type;
    }

    public int Value
    {
        get
        {
            return scoreValues[(int)Type];
        }
    }

    public static int CollectiblesToAmount (CollectiblesCollected collection)
    {
        int amount = 0;
        // Counts set bits by adding the lowest bit and shifting right, e.g. Rescuee|Fauna (5)
        // gives 1+0+1 = 2.
        while (collection > 0)
        {
            amount += (int)(collection & (CollectiblesCollected)0x1);
            collection = (CollectiblesCollected)((int)collection >> 0x01);
        }
        return amount;
    }

}
