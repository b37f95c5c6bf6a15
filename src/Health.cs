/*
 * Holds a hit point value that other components read, lower and raise.
 */
using UnityEngine;
using UnityEngine.Animations.Rigging;

public class Health : MonoBehaviour 
{
    public float hp;
}
