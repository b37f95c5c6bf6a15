/*
 * Moves this object's position and rotation toward copied each frame. Lerp clamps smoothness to
 * the range 0 to 1, so the default of Infinity snaps it at once.
 */
using UnityEngine;

public class copyposandrot : MonoBehaviour
{
    public Transform copied;
    public bool pos = true;
    public bool rot = true;
    public float smoothness = Mathf.Infinity;
    void Update()
    {
        if (pos)
        {
            transform.position = Vector3.Lerp(transform.position, copied.position, smoothness);
        }

        if (rot)
        {
            transform.rotation = Quaternion.Lerp(transform.rotation, copied.rotation, smoothness);
        }
    }
}
