using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Parallel lists, one index per item; field names are the JSON keys.
/// </summary>
public class ItemSaveData
{
    public List<string> itemnames;

    public List<float> posx;
    public List<float> posy;
    public List<float> posz;

    public List<float> rotx;
    public List<float> roty;
    public List<float> rotz;
}
