/*
 * Holds one open flag per door, stored in the door manager's child order.
 */
using System.Collections.Generic;
using UnityEngine;

public class DoorSaveData
{
    public List<bool> open;
}
