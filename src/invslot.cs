/*
 * Holds a single public integer count, amount, with no behaviour of its own.
 */
using UnityEngine;

public class invslot : MonoBehaviour
{
    public int amount;
}
