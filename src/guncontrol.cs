/*
 * Runs the player's held gun. Each frame it reads input, blends the hand IK weights toward aiming
 * or lowered poses, and fires or reloads. Shots are hitscan rays with random spread that lower any
 * Health they hit and leave a bullet hole matched to the surface material. Fire rate and reload
 * length are enforced by Invoke timers that clear canshoot and reloading. Ammo moves from the
 * inventory's resources[bulletcode] into currentbullets. Once the player's hp reaches zero, the
 * hands go limp and this component removes itself.
 */
using UnityEngine;
using UnityEngine.Animations.Rigging;

public class guncontrol : MonoBehaviour
{

    [SerializeField] private bool canshoot = true;

    [SerializeField] private int magsize;

    private Health hp;

    [SerializeField] private copyposandrot lhand;
    [SerializeField] private Transform thislhand;

    [SerializeField] private Transform rhand;

    [SerializeField] private float recoilmount = 0.1f;

    [SerializeField] private GameObject muzzleprefab;
    [SerializeField] private Vector3 rhandpos;

    [SerializeField] private int currentbullets;

    [SerializeField] private int perreload;

    [SerializeField] private invmanager invman;
    [SerializeField] private int bulletcode;

    [SerializeField] private bool buttonhold;
    [SerializeField] private bool reloading;

    [SerializeField] private int shotsper;
    [SerializeField] private float damage;
    [SerializeField] private float spreadAngle;

    [SerializeField] private float timebetweenshots;
    [SerializeField] private float reloadtime;
    [SerializeField] private Animator anim;
    [SerializeField] private string shootname;
    [SerializeField] private string reloadname;

    [SerializeField] private recoiler reCoiler;

    [SerializeField] private float[] handspeed;

    [SerializeField] private TwoBoneIKConstraint lefthandconstraint;
    [SerializeField] private TwoBoneIKConstraint righthandconstraint;

    [SerializeField] private Vector2[] powers;

    private float lefthandpower;
    private float righthandpower;

    [SerializeField] private GameObject[] bulletholeprefabs;

    bool f1;
    bool f1held;
    bool f2;

    [SerializeField] private Transform tip;
    // Start is called before the first frame update
    void Start()
    {
        // This is the player's Health, found by tag, not one on the gun.
        hp = GameObject.FindGameObjectWithTag("Player").GetComponent<Health>();
    }

    // Update is called once per frame
    void Update()
    {
        // f1 is true only on the frame the Fire1 axis is first pressed (f1held keeps last frame's
        // state), so a held trigger fires a semi-auto gun once; f2 is true while Fire2 is held.
        if (Input.GetAxis("Fire1") > 0)
        {
            f1 = !f1held;
            f1held = true;
        }
        if (Input.GetAxis("Fire1") <= 0)
        {
            f1 = false;
            f1held = false;
        }

        if (Input.GetAxis("Fire2") > 0 || !f2)
        {
            f2 = true;
        }
        if (Input.GetAxis("Fire2") <= 0)
        {
            f2 = false;
        }
        if (hp.hp > 0)
        {
            // The left hand is re-pointed at this gun's grip every frame, so whichever gun runs
            // this last sets where the left hand follows.
            lhand.copied = thislhand;
            rhand.localPosition = rhandpos;
            // Because && binds tighter than ||, this reads as (not moving on the vertical axis and
            // aiming) or reloading, so a reload keeps the raised pose even while walking.
            if (Mathf.Abs(Input.GetAxis("Vertical")) <= 0 && (Input.GetKey(KeyCode.Mouse1) || Input.GetAxis("Fire2") > 0) ||
                reloading)
            {
                // powers[0] and powers[1] hold the left and right IK weights, x when lowered and y
                // when aiming.
                lefthandpower = powers[0].y;
                righthandpower = powers[1].y;
                // A shot needs a fresh press, or for a buttonhold (automatic) gun simply holding
                // fire, plus a free timer, no reload and at least one round.
                if ((Input.GetKeyDown(KeyCode.Mouse0) || f1 ||
                    ((Input.GetKey(KeyCode.Mouse0) || Input.GetAxis("Fire1") > 0) && buttonhold)) && canshoot && !reloading && currentbullets > 0)
                {
                    shoot();
                }
            }
            else
            {
                lefthandpower = powers[0].x;
                righthandpower = powers[1].x;
            }
            // Each frame the weight closes a fraction handspeed times deltaTime of the gap, for
            // example about one sixth per frame at 60 fps with a handspeed of 10.
            lefthandconstraint.weight = Mathf.Lerp(lefthandconstraint.weight, lefthandpower, handspeed[0] * Time.deltaTime);
            righthandconstraint.weight = Mathf.Lerp(righthandconstraint.weight, righthandpower, handspeed[1] * Time.deltaTime);
            // Reload also needs the player standing still on the vertical axis, a mag that is not
            // full and spare ammo in the inventory.
            if (Input.GetButtonDown("X") && !reloading && currentbullets < magsize && Mathf.Abs(Input.GetAxis("Vertical")) <= 0 && invman.resources[bulletcode] > 0) 
            {
                reload();
            }
        }
        else
        {
            lefthandconstraint.weight = 0;
            righthandconstraint.weight = 0;
            // Destroy(this) removes only this component, so the gun object itself stays in the
            // scene.
            Destroy(this);
        }
    }

    private void reload()
    {
        anim.Play(reloadname);
        reloading = true;
        int reloadamount = perreload;
        // The amount is capped by the stock left, so 2 rounds in the inventory with perreload 6
        // loads 2.
        if (invman.resources[bulletcode] < perreload)
        {
            reloadamount = invman.resources[bulletcode];
        }
        // Only what fits in the mag is taken, e.g. 5 of 8 loaded with perreload 6 takes 3.
        reloadamount = Mathf.Min(reloadamount, magsize - currentbullets);
        invman.resources[bulletcode] -= reloadamount;
        // The Min above already keeps the total within magsize; the Clamp holds it within 0 to
        // magsize as well.
        currentbullets = Mathf.Clamp(reloadamount + currentbullets, 0, magsize);
        Invoke("resetreload", reloadtime);
    }
    private void shoot()
    {
        if (canshoot && !reloading && currentbullets > 0)
        {
            // Muzzle flashes are parented under the object tagged "tempobjects", which must exist.
            Instantiate(muzzleprefab, tip.transform.position, tip.transform.rotation).transform.parent = GameObject.FindGameObjectWithTag("tempobjects").transform;
            canshoot = false;

            for (int i = 0; i < shotsper; i++)
            {
                RaycastHit hit;

                Vector3 rayDirection = tip.transform.forward;
                // The offsets are added to a unit forward vector without normalising, so
                // spreadAngle acts as a sideways length, not degrees: 0.1 tilts each axis by up to
                // about 5.7 degrees.
                rayDirection += Random.Range(-spreadAngle, spreadAngle) * tip.transform.up + Random.Range(-spreadAngle, spreadAngle) * tip.transform.right;
                if (Physics.Raycast(tip.transform.position, rayDirection, out hit))
                {
                    if (hit.transform.gameObject.GetComponent<Health>() != null)
                    {
                        hit.transform.gameObject.GetComponent<Health>().hp -= damage;
                        Debug.Log("damage done");
                    }
                    material material = hit.transform.gameObject.GetComponent<material>();
                    if (material != null && bulletholeprefabs.Length != 0)
                    {
                        string mat = material.mat;
                        foreach (GameObject prefab in bulletholeprefabs)
                        {
                            // A bullet hole prefab matches when its name after the first four
                            // characters equals the surface's mat; every matching prefab is
                            // spawned.
                            if (prefab.name.Substring(4) == mat)
                            {
                                GameObject instantiatedPrefab = Instantiate(prefab, hit.point, Quaternion.LookRotation(hit.normal));
                                instantiatedPrefab.transform.parent = hit.transform;
                                // This overwrites the LookRotation set at spawn, so the hole's up
                                // axis points along the surface normal; parenting makes it move
                                // with the hit object.
                                instantiatedPrefab.transform.rotation = Quaternion.FromToRotation(Vector3.up, hit.normal);
                            }
                        }
                    }
                }
            }
            reCoiler.recoil(recoilmount);
            anim.Play(shootname);
            // One round is used per trigger pull, however many pellets shotsper fires.
            currentbullets -= 1;
            // canshoot comes back after timebetweenshots, which sets the fire rate.
            Invoke("resetshoot", timebetweenshots);
        }
    }
    void resetshoot()
    { 
        canshoot = true;
    }
    void resetreload()
    {
        reloading = false;
    }
}
