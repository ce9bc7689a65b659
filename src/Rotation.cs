/*
 * Turns the object clockwise by rotationSpeed degrees every physics step.
 */
using UnityEngine;

public class Rotation : MonoBehaviour
{
    [Range(0f, 1f)]
    public float rotationSpeed = 1f;

    void Awake()
    {
    }

    void FixedUpdate()
    {
        transform.rotation = Quaternion.Euler(0, 0, transform.eulerAngles.z - rotationSpeed);
    }
}
