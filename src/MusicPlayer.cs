/*
 * A behaviour with no members, so every message sent to it finds no method.
 */
using UnityEngine;

public class MusicPlayer : MonoBehaviour
{
}
