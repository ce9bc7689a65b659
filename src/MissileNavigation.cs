/*
 * Moves a missile outward from the origin along its up direction. Past rotateAtPercent of the way
 * from its spawn radius to the orbit, it bends the path, by an angle scaled by a randomly chosen
 * Direction2D value. Init must run after spawning to set the side and the radii. When ammo hits
 * it, it frees its spawner slot, destroys itself and plays a sound.
 */
using UnityEngine;

public class MissileNavigation : MonoBehaviour
{
    public float speed;
    public float rotateAtPercent;
    public bool rotateSprite;

    private float orbitRadius;
    private float planetRadius;
    private Direction2D direction;
    private Vector3 up;
    private MissileSpawner spawner;
    private TrailRenderer trailRenderer;
    public SoundPlayer soundPlayer;

    // Start is called before the first frame update
    void Start()
    {
        trailRenderer = GetComponent<TrailRenderer>();
        soundPlayer = GameObject.Find("SoundPlayer")?.GetComponent<SoundPlayer>();
    }

    public void Init(MissileSpawner spawner)
    {
        var orbit = GameObject.Find("Orbit");
        direction = (Random.Range(0f, 1f) <= 0.5 ? Direction2D.RIGHT : Direction2D.LEFT);
        orbitRadius = (orbit.transform.lossyScale[1] / 2);
        // The spawn distance from the origin serves as the start radius, so dist is 0 at spawn.
        planetRadius = transform.position.magnitude;
        this.spawner = spawner;
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        if(collider.gameObject.tag.Equals("Ammo")) {
            gameObject.SetActive(false);
            spawner.RemoveFromStack();
            Destroy(gameObject);
            soundPlayer?.PlayHostileProjectileDestroyedSound();
        }
    }

    // Update is called once per frame
    void Update()
    {
        float mag = transform.position.magnitude;
        // 0 when the planet is reached, 1 when the projectile reaches the orbit
        float dist = ((mag - planetRadius) / (orbitRadius - planetRadius));

        Quaternion rot = Quaternion.identity;
        //assumes planet is at origin
        
        if(dist > rotateAtPercent)
        {
            // Example: with rotateAtPercent 0.5 and dist 0.75, the angle is (0.25 / 0.5) * 90 = 45
            // degrees times the direction value.
            float angle = (int)direction * ((dist - rotateAtPercent) / (1 - rotateAtPercent)) * 90;
            rot = Quaternion.Euler(0, 0, angle);
            if (trailRenderer && !trailRenderer.enabled) trailRenderer.enabled = true;
        }
        Vector3 move = (Vector3.up * speed * Time.deltaTime);
        if (!rotateSprite) {
            move = rot * move;
        }
        transform.Translate(move);
        
        // Faces the sprite straight away from the origin. With rotateSprite, the bend is added to
        // this facing instead of to the move, and the local-space Translate then follows it on the
        // next frame.
        Quaternion look = Quaternion.Euler(0, 0, Vector2.SignedAngle(new Vector2(0, 1), new Vector2(transform.position[0], transform.position[1])));
        if (rotateSprite)
        {
            look = rot * look;
        }
        transform.rotation = look;
    }
}
