/*
 * Holds an ammo prefab, attack timings in milliseconds and a projectile list that Start empties;
 * Update does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProjectileEmitter : MonoBehaviour
{
    public GameObject ammo;
    public int attackSpeedInMs = 2000;
    public int attackSpeedDelayRandomizerInMs = 500;

    private List<GameObject> projectiles = new List<GameObject>();

    void Start()
    {
        projectiles.Clear();
    }

    void Update()
    {

    }
}
