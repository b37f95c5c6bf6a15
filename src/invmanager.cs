using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the player's inventory: two gun slots in guns, where selectedgun true picks index 1 and
/// false picks index 0. It also keeps resource counts indexed like resourcenames, used by doors,
/// guns and pickups, and drives the inventory canvas. A heal spends one resources[healint], freezes
/// PlayerMovement and clears activegun until resetheal runs after healtime. While healing,
/// dropping, slot switching and inventory toggling are all skipped. Otherwise each frame copies the
/// selected slot into activegun, which gunhold reads to pick the visible model.
/// </summary>
public class invmanager : MonoBehaviour
{ 
    public bool selectedgun;

    [SerializeField] private GameObject canvas;
    [SerializeField] private bool ininv;

    public List<string> guns;
    public string activegun;

    [SerializeField] private Text[] resourcetext;
    public int[] resources;
    public string[] resourcenames;

    [SerializeField] private Image[] gunimages;
    [SerializeField] private Sprite[] gunsprites;
    [SerializeField] private Sprite transprite;

    [SerializeField] private GameObject gundrop;

    [SerializeField] private PlayerMovement playerMovement;

    [SerializeField] private int healint;
    [SerializeField] private float healmount = 20;
    [SerializeField] private float healtime = 3.5f;
    [SerializeField] private Animator anim;
    private void resetheal()
    {
        healing = false;
        playerMovement.enabled = true;
        playerMovement.transform.GetComponent<Health>().hp += healmount;
        // Health is capped at 100 after a heal, so 90 plus the default 20 gives 100.
        if (playerMovement.transform.GetComponent<Health>().hp > 100) 
        {
            playerMovement.transform.GetComponent<Health>().hp = 100;
        }
    }
    private bool healing;
    /// <summary>
    /// Returns the first sprite in gunsprites whose name equals the gun name, or null when none
    /// matches.
    /// </summary>
    public Sprite FindSpriteByName(string spriteName)
    {
        foreach (Sprite sprite in gunsprites)
        {
            if (sprite.name == spriteName)
            {
                return sprite;
            }
        }
        return null;
    }
    void Update()
    {
        // A heal can not start while another is in progress.
        if (Input.GetButtonDown("realb") && resources[healint] > 0 && !healing)
        {
            healing = true;
            resources[healint]--;
            anim.SetTrigger("heal");
            Invoke("resetheal", healtime);
        }
        if (!healing)
        {
            if (Input.GetButtonDown("downpad") && activegun != "")
            {
                // The dropped pickup carries the active gun's name and is parented under the
                // object tagged "gunsave", which must exist; the slot is then emptied.
                GameObject gun = Instantiate(gundrop, transform.position, transform.rotation);
                gun.GetComponent<gunpickup>().gun = activegun;
                gun.transform.parent = GameObject.FindGameObjectWithTag("gunsave").transform;
                guns[selectedgun ? 1 : 0] = "";
            }
            // This is refreshed after the drop, so activegun becomes empty on the same frame a gun
            // is dropped.
            activegun = guns[selectedgun ? 1 : 0];
            if (ininv)
            {
                canvas.SetActive(true);
                for (int i = 0; i < resources.Length; i++)
                {
                    // resourcetext needs at least as many entries as resources.
                    resourcetext[i].text = string.Format("{0}", resources[i]);
                }

                if (guns[selectedgun ? 1 : 0] != "")
                {
                    // Image 0 always shows the selected slot and image 1 the other; an empty name
                    // shows transprite instead.
                    gunimages[0].sprite = FindSpriteByName(guns[selectedgun ? 1 : 0]);
                }
                else
                {
                    gunimages[0].sprite = transprite;
                }

                if (guns[selectedgun ? 0 : 1] != "")
                {
                    gunimages[1].sprite = FindSpriteByName(guns[selectedgun ? 0 : 1]);
                }
                else
                {
                    gunimages[1].sprite = transprite;
                }
            }
            else
            {
                canvas.SetActive(false);
            }

            if (Input.GetButtonDown("Y"))
            {
                selectedgun = !selectedgun;
            }

            if (Input.GetButtonDown("back"))
            {
                ininv = !ininv;
            }
        }
        else
        {
            // Re-applied every frame of a heal, so PlayerMovement stays off until resetheal turns
            // it back on.
            playerMovement.enabled = false;
            activegun = "";
        }
    }
    void pickupgun()
    {

    }
}
