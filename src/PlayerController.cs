/*
 * Runs the player. Horizontal input circles it around the origin with eased speed. A left-drag
 * aims, and releasing fires the selected ammo. A right-drag chooses one of three ammo types on a
 * radial palette, and a meter shows the cooldown. firstVect, the drag start, is shared by aiming
 * and the palette. Each ammo pools its fired projectiles in its queue.
 */
using System;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public float maxForce = 10f;
    public float speed = 30f;
    public float acceleration = 1f;
    public float targetSize = 8f;
    public uint stackSize = 10;

    private float movementSpeed;
    /// <summary>
    /// Counts consecutive frames without horizontal input; after 20 of them, a small leftover speed
    /// is snapped to zero.
    /// </summary>
    private int zeroCount = 0;
    private LineRenderer sightsRenderer;
    private LineRenderer forceRenderer;
    private GameObject targetSprite;
    private GameObject paletteSprite;
    private Transform paletteSelector;
    private float forcePerc;
    private Vector3 firstVect;
    private Vector3 aimVect = new Vector3(0, 0, 0);
    private bool inited;
    private AmmoListController ammoList;

    private float lastDegrees;
    private int selectOption;

    public GameObject cooldownMeter;
    public SoundPlayer soundPlayer;

    // Start is called before the first frame update
    void Start()
    {
        forceRenderer = transform.Find("ForceLine").gameObject.GetComponent<LineRenderer>();
        forceRenderer.positionCount = 2;
        sightsRenderer = transform.Find("SightsLine").gameObject.GetComponent<LineRenderer>();
        sightsRenderer.positionCount = 2;
        sightsRenderer.material.mainTextureScale = new Vector2(.75f, .8f);
        targetSprite = transform.Find("Target").gameObject;
        targetSprite.SetActive(false);

        paletteSprite = transform.Find("Palette").gameObject;
        paletteSprite.SetActive(false);
        paletteSelector = paletteSprite.transform.Find("Selector");

        ammoList = transform.Find("AmmoList").GetComponent<AmmoListController>();
        selectOption = ammoList.defaultSelection;
        // Palette sectors center on 60, 180 and 300 degrees, so lastDegrees starts at the center
        // of the default option's sector.
        lastDegrees = 60 + selectOption * 120;
        soundPlayer = GameObject.Find("SoundPlayer")?.GetComponent<SoundPlayer>();
    }

    void UpdatePositionAndRotation()
    {
        float speedDir = Input.GetAxis("Horizontal");
        if (speedDir == 0) zeroCount ++;
        else zeroCount = 0;
        float mod = 1;
        // With no input, speedDir opposes the current speed at half rate, so the player brakes
        // toward rest.
        if (speedDir == 0)
        {
            mod = 0.5f;
            speedDir = -movementSpeed;
        }
        if (speedDir == 0) return;
        speedDir = (Math.Sign(speedDir) * acceleration * Time.deltaTime * mod);
        // Speed stays within [-1, 1]; e.g. acceleration 1 at 60 fps changes it by about 0.0167 per
        // frame.
        movementSpeed = Math.Max(-1, Math.Min(movementSpeed + speedDir, 1));
        // Braking moves by a fixed step, so after 20 idle frames a speed under half the
        // acceleration is set to zero rather than stepped past it.
        if (Math.Abs(movementSpeed) < (acceleration / 2) && zeroCount > 20) {
            movementSpeed = 0f;
        }

        // Rotating both the position about the world origin and the player by the same angle moves
        // it along a circle while keeping its facing relative to the center.
        float rotationAngle = -(movementSpeed * speed * Time.deltaTime);
        Matrix4x4 matrix = Matrix4x4.Rotate(Quaternion.Euler(0, 0, rotationAngle));
        transform.position = matrix.MultiplyPoint3x4(transform.position);
        transform.Rotate(0, 0, rotationAngle, Space.World);
    }

    void UpdateLines()
    {

        Ammo ammo = ammoList.selected;
        // Aiming and firing wait for a selected ammo whose cooldown is done; until then, neither a
        // drag nor a release has any effect.
        if (ammo is null) return;
        if (!ammo.isCooldownDone) return;



        if(Input.GetMouseButton(0)) { // while the left mouse button is being pressed
            Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Vector2 current = new Vector2(mousePos[0], mousePos[1]);
            if (!inited) // when starting to aim
            {
                firstVect = current;
                inited = true;
                sightsRenderer.positionCount = 2;
                forceRenderer.positionCount = 2;
                targetSprite.SetActive(true);
            }
            sightsRenderer.SetPosition(0, this.transform.position);
            forceRenderer.SetPosition(0, this.transform.position);

            // vDiff points from the pointer back to the drag start, so pulling one way aims the
            // other, like a slingshot. Its length caps at targetSize; e.g. a drag of 12 with
            // targetSize 8 uses 8.
            Vector2 vDiff = new Vector2(firstVect[0], firstVect[1]) - (current);
            float length = Math.Min(vDiff.magnitude, targetSize);
            Vector2 drawingVect = vDiff.normalized * length * 0.67f;

            aimVect = new Vector3(drawingVect[0], drawingVect[1], 0);
            Vector3 sight = this.transform.position + aimVect;
            sight[2] = targetSprite.transform.position[2] - 1;
            sightsRenderer.SetPosition(1, sight);

            drawingVect = vDiff.normalized * length;
            Vector3 reverseForce = this.transform.position - new Vector3(drawingVect[0], drawingVect[1], 0);
            reverseForce[2] = targetSprite.transform.position[2] - 2;
            forceRenderer.SetPosition(1, reverseForce);

            Gradient newGradient = new Gradient();
            // forcePerc runs from 0 to 1, and the force line's end shifts from red to green; e.g.
            // 0.5 gives (0.5, 0.5, 0).
            forcePerc = length / targetSize;
            newGradient.SetKeys(
                new GradientColorKey[] {
                    new GradientColorKey(Color.red, 0f),
                    new GradientColorKey(new Color(1f - forcePerc, forcePerc, 0f,  1f), 1f)
                },
                new GradientAlphaKey[] {
                    new GradientAlphaKey(1f, 0f),
                    new GradientAlphaKey(1f, 1f)
                }
            );
            forceRenderer.colorGradient = newGradient;
        } else {
            // A positive forcePerc means an aim just ended, so exactly one shot fires, and
            // forcePerc is reset below.
            if (forcePerc > 0)
            {
                GameObject aProjectile;
                // Below stackSize a new projectile is created; at stackSize, the oldest queued one
                // moves to the back and is reused.
                if (ammo.projectileQueue.Count == stackSize)
                {
                    aProjectile = ammo.projectileQueue.Dequeue();
                    ammo.projectileQueue.Enqueue(aProjectile);
                }
                else
                {
                    aProjectile = GameObject.Instantiate(ammo.prefab, transform.parent);
                    ammo.projectileQueue.Enqueue(aProjectile);
                }

                // This is the clockwise angle from up to the aim, in degrees; e.g. aim (1, 0)
                // gives 90 and (-1, 0) gives 270. It is negated because a positive z rotation
                // turns counter-clockwise.
                float currentAngle = (360 + (Math.Sign(aimVect[0]) * Mathf.Rad2Deg * Mathf.Acos(Vector2.Dot(new Vector2(0, 1), aimVect) / aimVect.magnitude))) % 360;
                aProjectile.transform.SetPositionAndRotation(transform.position, Quaternion.Euler(0, 0, -currentAngle));

                SpriteRenderer spriteRenderer = aProjectile.GetComponent<SpriteRenderer>();
                Rigidbody2D aProjectileRB = aProjectile.GetComponent<Rigidbody2D>();
                AmmoCollision ammoCollision = aProjectile.GetComponent<AmmoCollision>();
                // Restarts the projectile's one-second grace period so that the launch isn't
                // counted as a player hit.
                ammoCollision.Born();

                spriteRenderer.enabled = true;
                aProjectileRB.simulated = true;
                // Clearing velocity and rotation drops the motion left over from a reused
                // projectile's previous flight.
                aProjectileRB.velocity = new Vector2(0, 0);
                aProjectileRB.rotation = 0;
                aProjectileRB.AddForce(forcePerc * maxForce * aimVect);
                float targetTorque = ((forcePerc * maxForce * aimVect.magnitude / 6.8f) - aProjectileRB.velocity.magnitude) * -Math.Sign(aimVect[0]) * Mathf.Deg2Rad * aProjectileRB.inertia;
                aProjectileRB.AddTorque(targetTorque, ForceMode2D.Impulse);
                aProjectile.layer = LayerMask.NameToLayer("Obstacle");
                forcePerc = 0;
                soundPlayer?.PlayAmmoSound(ammo.prefab.name);
                ammo.startCooldown();
            }
            if (inited)
            {
                inited = false;
                sightsRenderer.positionCount = 0;
                forceRenderer.positionCount = 0;
                targetSprite.SetActive(false);
            }
        }
    }

    void UpdatePalette()
    {
        if (Input.GetMouseButton(1))
        {
            Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Vector2 current = new Vector2(mousePos[0], mousePos[1]);
            if (!paletteSprite.activeSelf)
            {
                paletteSprite.SetActive(true);
                firstVect = current;
                paletteSprite.transform.position = firstVect;
            }

            paletteSprite.transform.rotation = Quaternion.identity;
            current -= new Vector2(firstVect[0], firstVect[1]);
            float currentAngle = (360 + (Math.Sign(current[0]) * Mathf.Rad2Deg * Mathf.Acos(Vector2.Dot(new Vector2(0, 1), current) / current.magnitude))) % 360;

            // Reselects only when the pointer leaves the current sector, more than 60 degrees from
            // its center; e.g. with lastDegrees 60, an angle of 130 selects option 1.
            if (Math.Abs(lastDegrees - currentAngle) > 60)
            {
                if (currentAngle >= 0 && currentAngle < 120) { paletteSelector.rotation = Quaternion.identity; selectOption = 0; lastDegrees = 60; }
                else if (currentAngle >= 120 && currentAngle < 240) { paletteSelector.rotation = Quaternion.Euler(0, 0, -120); selectOption = 1; lastDegrees = 180; }
                else { paletteSelector.rotation = Quaternion.Euler(0, 0, -240); selectOption = 2; lastDegrees = 300; }
            }
        } else {
            paletteSprite.SetActive(false);
            // Runs on every frame the right button is up, reapplying the last palette choice, not
            // only on release.
            ammoList.Select(selectOption);
        }
    }

    void UpdateCooldownMeter() {
        // The bar fills to 1.777 wide as the cooldown ends; e.g. 0.5 s left of 2 s gives about
        // 1.33.
        cooldownMeter.transform.localScale = new Vector3(1.777f * (1 - (ammoList.selected.remainingCooldown / ammoList.selected.cooldown)), .02f, 1f);
    }
    // Update is called once per frame
    void Update()
    {
        UpdatePositionAndRotation();
        UpdateLines();
        UpdatePalette();
        UpdateCooldownMeter();
    }
}
