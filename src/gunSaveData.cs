using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Parallel lists, one index per gun drop; field names are the JSON keys.
/// </summary>
public class gunSaveData
{
    public List<string> gunnames;

    public List<float> posx;
    public List<float> posy;
    public List<float> posz;

    public List<float> rotx;
    public List<float> roty;
    public List<float> rotz;
}
