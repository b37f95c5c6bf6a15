/*
 * Opens a door when the player stands in its trigger, presses E and holds at least one of the
 * required resource. While the player is in range and the door is closed, the prompt text is
 * shown. The Animator's "open" bool mirrors the open field every frame, so setting open from
 * elsewhere, as a save load does, also moves the door.
 */
using UnityEngine;

public class door : MonoBehaviour
{
    public bool open;
    [SerializeField] private Animator anim;

    [SerializeField] private int requireditem;
    [SerializeField] private GameObject text;

    [SerializeField] private invmanager invman;

    [SerializeField] private bool caninteract;

    void Start()
    {
        invman = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerMovement>().invman;
    }

    // Update is called once per frame
    void Update()
    {
        if (open)
        {
            anim.SetBool("open", true);
        }
        else
        {
            anim.SetBool("open", false);
        }

        if (caninteract && !open)
        {
            // Having the item is enough; the resource count is checked but not lowered.
            if (Input.GetKeyDown(KeyCode.E) && invman.resources[requireditem] > 0)
            {
                open = true;
            }
            text.SetActive(true);
        }
        else
        {
            text.SetActive(false);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.transform.tag == "Player")
        {
            caninteract = true;
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.transform.tag == "Player")
        {
            caninteract = false;
        }
    }
}
