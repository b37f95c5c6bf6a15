using UnityEngine;

public class itempickup : MonoBehaviour
{
    /// <summary>
    /// itemaddints and addamounts are parallel: addamounts[i] is added to resource itemaddints[i].
    /// </summary>
    [SerializeField] private int[] itemaddints;
    [SerializeField] private int[] addamounts;

    [SerializeField] private GameObject textspawn;
    [SerializeField] private bool activated;
    [SerializeField] private float offset = 20;
    private invmanager invman;
    public string itemname;
    // Start is called before the first frame update
    void Start()
    {
        invman = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerMovement>().invman;
    }

    // Update is called once per frame
    void Update()
    {
        if (activated)
        {
            int i = 0;
            foreach (int itemaddint in itemaddints)
            {
                GameObject text = Instantiate(textspawn);
                text.GetComponent<itemtext>().txt = string.Format("+{0} {1}", addamounts[i], invman.resourcenames[itemaddint]);
                // Each popup is shifted by its index, e.g. the third at 2 times offset.
                text.GetComponent<itemtext>().offset = i * offset;
                invman.resources[itemaddint] += addamounts[i];
                i += 1;
            }
            // The pickup is used once, on the frame after the player enters.
            Destroy(gameObject);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            activated = true;
        }
    }
}
