/*
 * Counts seconds since startCooldown and reports done once defaultCooldown has passed; the owner
 * must call Update every frame.
 */
using System;
using UnityEngine;

public class Cooldown : ICooldownable {
    /// <summary>
    /// Starts large so a new cooldown already reads as done.
    /// </summary>
    private float elapsedTime = 1000f;
    public float defaultCooldown = 1f;
    public float cooldown { get { return defaultCooldown; } }
    public float remainingCooldown { get { return Math.Max(cooldown - elapsedTime, 0); } }
    public bool isCooldownDone { get { return remainingCooldown < .0001f; } }
    public void startCooldown() {
        elapsedTime = 0f;
    }
    public void Update() {
        elapsedTime += Time.deltaTime;
    }
}
