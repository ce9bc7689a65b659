/*
 * Pulls the rigidbody toward the planet each physics step with a force proportional to their
 * distance. It zeroes gravityScale so only this pull acts. When unset, the planet is an object
 * tagged Planet.
 */
using UnityEngine;

public class Gravity : MonoBehaviour
{
    [Range(0f, 20f)]
    public float gravityFactor = 1f;
    public GameObject planet;

    private Rigidbody2D rb;
    public ForceMode2D forceMode = ForceMode2D.Force;

    void Awake()
    {
        if(planet == null)
        {
            planet = GameObject.FindGameObjectWithTag("Planet");
        }
        if(rb == null)
        {
            rb = gameObject.GetComponent<Rigidbody2D>();
        }
        rb.gravityScale = 0;
    }

    void FixedUpdate()
    {
        Vector2 force = (planet.transform.position - transform.position) * gravityFactor;
        rb.AddForce(force, forceMode);
    }
}
