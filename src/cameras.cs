/*
 * Each frame, switches to the child camera that is nearest the player while also seeing the
 * player. A camera counts when a ray from it toward the player hits the player first, and the
 * player lies within half its field of view of its forward axis. For example, with a 60 degree
 * view the player must be within 30 degrees. The player must also be closer than maxdis. Every
 * child is switched off, and then only the winner is switched back on. If no camera qualifies, the
 * previous frame's choice stays active, starting with child 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class cameras : MonoBehaviour
{
    [SerializeField] private GameObject player;
    [SerializeField] private float fieldOfView = 60f;
    [SerializeField]private float maxdis = 15f;

    [SerializeField] private List<Camera> cams;

    private Transform closestCam;

    // Start is called before the first frame update
    void Start()
    {
        closestCam = transform.GetChild(0);
        foreach (Transform child in transform)
        {
            // cams must line up one-to-one with the children, because Update reads cams[i] for
            // child i.
            cams.Add(child.GetComponent<Camera>());
        }
    }

    // Update is called once per frame
    void Update()
    {
        float closestDistance = Mathf.Infinity;

        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            child.gameObject.SetActive(false);
            // This reads each camera's own field of view into the shared field, overwriting the
            // inspector value on every pass.
            fieldOfView = cams[i].fieldOfView;
            RaycastHit hit;
            if (Physics.Raycast(child.position, player.transform.position - child.position, out hit))
            {
                if (hit.collider.gameObject == player && Vector3.Angle(player.transform.position - child.position, child.forward) <= fieldOfView / 2)
                {
                    float distanceToPlayer = Vector3.Distance(player.transform.position, child.position);
                    if (distanceToPlayer < closestDistance && distanceToPlayer < maxdis)
                    {
                        closestDistance = distanceToPlayer;
                        closestCam = child;
                    }
                }
            }
        }

        closestCam.gameObject.SetActive(true);
    }
}
