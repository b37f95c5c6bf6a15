using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Turns a dropped gun into a swap point. Only the child model named after gun is shown, while a
/// child named "Canvas" is left as it is. While the player is inside the trigger, the prompt is
/// shown, and pressing E swaps this pickup's gun with the gun in the player's selected slot. If
/// that slot held an empty name, nothing is left to drop, so the pickup destroys itself. Because
/// gun is changed in place, the next frame shows the swapped model and prompt.
/// </summary>
public class gunpickup : MonoBehaviour
{
    public string gun;
    [SerializeField] private bool active = false;

    [SerializeField] private Text txt;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        foreach (Transform child in transform)
        {
            if (child.transform.name == gun)
            {
                child.gameObject.SetActive(true);
                
            }
            else
            {
                if (child.gameObject.name != "Canvas")
                {
                    child.gameObject.SetActive(false);
                }
            }
        }


        if (active)
        {
            txt.text = "Press E To Pickup " + gun;
            if (Input.GetKeyDown(KeyCode.E))
            {
                // Index selectedgun ? 1 : 0 is the same slot invmanager uses for activegun, so the
                // held gun is the one traded; the player is looked up by tag on each access.
                string tempgun = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerMovement>().invman.guns[GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerMovement>().invman.selectedgun == true ? 1 : 0];
                GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerMovement>().invman.guns[GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerMovement>().invman.selectedgun == true ? 1 : 0] = gun;
                gun = tempgun;
                if (gun == "")
                {
                    Destroy(gameObject);
                }
            }
        }
        else
        {
            txt.text = "";
        }
    }
    
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            active = true;
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            active = false;
        }
    }
}
