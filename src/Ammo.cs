/*
 * Ammo type: a cooldown plus its projectile prefab, stack size and queue of reusable projectiles.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Ammo : Cooldown {
    public GameObject prefab;
    public uint stackSize;
    public Queue<GameObject> projectileQueue = new Queue<GameObject>();
}
