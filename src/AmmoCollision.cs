/*
 * Hides a fired projectile and stops its physics when it touches the player more than one second
 * after launch, touches a Missile-tagged object, or stays in contact for over three seconds. The
 * first two cases play a sound. Born resets the launch time whenever a pooled projectile is
 * reused.
 */
using UnityEngine;

public class AmmoCollision : MonoBehaviour
{
    private Rigidbody2D rigidBody;
    private SpriteRenderer spriteRenderer;

    private float timeStart;
    private float lastTime;
    private float born;

    public GameObject player;
    public SoundPlayer soundPlayer;

    // Start is called before the first frame update
    void Start()
    {
        rigidBody = GetComponent<Rigidbody2D>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        lastTime = 0f;
        timeStart = 0f;
        born = Time.time;
        soundPlayer = GameObject.Find("SoundPlayer")?.GetComponent<SoundPlayer>();
    }
    public void Born()
    {
        born = Time.time;
    }
    void OnTriggerEnter2D(Collider2D collider)
    {
        // The one-second check keeps a freshly fired shot, which starts at the player's position,
        // from counting as a player hit.
        if (collider.gameObject.name.Equals("Player") && Time.time - born > 1f) {
            timeStart = 0f;
            spriteRenderer.enabled = false;
            rigidBody.simulated = false;
            soundPlayer?.PlayPlayerHitSound();
        }
        if (collider.gameObject.tag.Equals("Missile")) {
            timeStart = 0f;
            spriteRenderer.enabled = false;
            rigidBody.simulated = false;
            soundPlayer?.PlayAmmoHitSound(gameObject.name);
        }
    }
    void OnCollisionStay2D(Collision2D collision) {
        if (!spriteRenderer.enabled) {
            return;
        }
        if (timeStart == 0f) {
            timeStart = Time.time;
            lastTime = timeStart;
            return;
        }

        float time = Time.time;
        // A gap of 0.1 s or more between contact frames restarts the timer, so only an unbroken
        // stay hides the projectile; e.g. continuous contact from 5.0 s to 8.1 s hides it.
        if (time - lastTime >= .1)
        {
            timeStart = time;
        }
        lastTime = time;

        if (lastTime - timeStart > 3f)
        {
            timeStart = 0f;
            spriteRenderer.enabled = false;
            rigidBody.simulated = false;
        }
    }
}
