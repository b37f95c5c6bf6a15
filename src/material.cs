using UnityEngine;

/// <summary>
/// The surface a bullet hits; a bullet-hole prefab named "hol_" plus mat is spawned on it.
/// </summary>
public class material : MonoBehaviour
{
    public string mat;
}
