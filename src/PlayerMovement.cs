using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    public invmanager invman;

    /// <summary>
    /// 20 or more means no bite; a bite sets it to 0 and each press of E raises it by one.
    /// </summary>
    public int bitemount = 20;
    public GameObject lastzombiehit;

    public Transform bitepoint;
    public Transform returnpoint;

    [SerializeField] private float speed = 3f;
    [SerializeField] private float turnspeed = 90f;

    // Update is called once per frame
    void Update()
    {
        if (bitemount < 20)
        {
            // The player is held while bitten and fights free one press at a time.
            if (Input.GetKeyDown(KeyCode.E))
            {
                bitemount += 1;
            }
        }
        else
        {
            // Tank controls: Vertical walks along forward, Horizontal turns about up.
            transform.position += transform.forward * Input.GetAxis("Vertical") * speed * Time.deltaTime;
            transform.Rotate(0, Input.GetAxis("Horizontal") * turnspeed * Time.deltaTime, 0);
        }
    }
}
