/*
 * Runs one zombie's senses, chase, attack, bite, death and sounds each frame. It shares bitemount,
 * lastzombiehit, bitepoint and returnpoint with the player's PlayerMovement. Start finds the
 * player by tag and takes a per-zombie type value from Perlin noise of its position, which drives
 * the animator and the speed curve. In normal mode, timeseeplayer counts down and is refilled on
 * sight, and it is also passed to zombies this one can see; while it is positive the zombie chases
 * and attacks. While bitemount is below 20, the zombie that is lastzombiehit is instead pinned to
 * bitepoint. makesound keeps rescheduling itself for as long as the object exists.
 */
using UnityEngine;
using UnityEngine.AI;

public class zombiescript : MonoBehaviour
{
    [SerializeField] Health hp;

    [SerializeField] Animator anim;
    [SerializeField] Rigidbody[] rigidbodies;
    [SerializeField] NavMeshAgent agent;
    [SerializeField] Transform head;
    [SerializeField] AnimationCurve speedcurve;
    [SerializeField] AudioSource audioSource;
    [SerializeField] AudioClip[] audioClips;
    [SerializeField] float[] soundelay;
    [SerializeField] float coneOfVisionAngle;
    [SerializeField] float coneOfVisionRange;
    [SerializeField] float smellrange;
    [SerializeField] float timeseeplayerset;

    public float timeseeplayer;

    [SerializeField] PlayerMovement playerMovement;

    [SerializeField] bool biting;
    [SerializeField] LayerMask otherzombiemask;

    public bool attacking;

    
    private Health playerHealth;

    public float attackAngle = 45f;
    public float attackRange = 1.5f;
    public float damage = 10f;

    private GameObject player;
    [SerializeField] float type;
    bool canseeplayer()
    {
        Vector3 direction = player.transform.position - head.position;
        RaycastHit hit;
        // The first check ignores facing: any clear line to a Player-tagged collider within
        // smellrange counts.
        if (Physics.Raycast(head.position, direction, out hit, smellrange))
        {
            if (hit.collider.gameObject.tag == "Player")
            {

                return true;
            }
        }

        // Vector3.Angle returns 0 to 180, so coneOfVisionAngle acts as a half-angle on either side
        // of forward.
        float angleToPlayer = Vector3.Angle(transform.forward, direction);

        if (angleToPlayer <= coneOfVisionAngle)
        {
            if (Physics.Raycast(head.position, direction, out hit, coneOfVisionRange))
            {
                if (hit.collider.gameObject.tag == "Player")
                {
                    return true;
                }
            }
        }
        return false;
    }

    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        playerMovement = player.GetComponent<PlayerMovement>();
        playerHealth = player.GetComponent<Health>();
        // The same spawn x and y always give the same type; the scale of 100 makes nearby zombies
        // differ.
        type = Mathf.PerlinNoise(this.transform.position.x * 100, this.transform.position.y * 100);
        anim.SetFloat("type", type);
        // soundelay needs at least two entries: [0] is the minimum delay and [1] the maximum.
        Invoke("makesound", Random.Range(0, soundelay[1]));
    }
    [SerializeField]
    bool hasAttacked = false;
    private void resetattack()
    {

        hasAttacked = false;
    }


    int lastbitmount;
    void Update()
    {
        // Normal mode runs unless bitemount is below 20 and this zombie is lastzombiehit; that
        // case is bite mode.
        if (playerMovement.bitemount >= 20 || this.gameObject != playerMovement.lastzombiehit)
        {
            // lastbitmount holds the value from the previous frame, so a step from 19 to 20 marks
            // the end of this zombie's bite and moves it once to returnpoint.
            if (lastbitmount == 19 && playerMovement.lastzombiehit == this.gameObject)
            {
                this.transform.position = playerMovement.returnpoint.position;
                this.transform.rotation = playerMovement.returnpoint.rotation;

            }
            anim.SetBool("biting", false);
            // If timeseeplayerset is 5, the chase lasts 5 seconds after sight is lost.
            timeseeplayer -= Time.deltaTime;

            if (canseeplayer() == true)
            {
                timeseeplayer = timeseeplayerset;
                Collider[] hitcolliders = Physics.OverlapSphere(this.transform.position, coneOfVisionRange);

                RaycastHit hit;
                foreach (Collider col in hitcolliders)
                {
                    Vector3 direction = col.transform.position - head.position;
                    // A zombie is alerted only when the ray's first hit on otherzombiemask is
                    // tagged Zombie; the script is read from the overlapped collider.
                    if (Physics.Raycast(head.position, direction, out hit, coneOfVisionRange, otherzombiemask))
                    {
                        if (hit.transform.tag == "Zombie")
                        {
                            zombiescript hitzombie = col.transform.gameObject.GetComponent<zombiescript>();
                            if (hitzombie != null)
                            {
                                hitzombie.timeseeplayer = timeseeplayerset;
                            }
                        }
                    }
                    Debug.DrawLine(head.position, hit.point, Color.green, 2);

                }

            }
            if (timeseeplayer > 0)
            {

                agent.destination = player.transform.position;
                Vector3 relativePos = player.transform.position - this.transform.position;
                // Zeroing y keeps the turn about the vertical axis.
                relativePos.y=0;
                this.transform.rotation = Quaternion.LookRotation(relativePos);

                if (Vector3.Distance(player.transform.position, this.transform.position) < attackRange)
                {
                    Debug.Log("cumfuck");
                    anim.SetBool("attack", true);
                    
                    

                    
                    
                    // A normalizedTime of 2.65 gives 0.65.
                    float currentAnimTime = anim.GetCurrentAnimatorStateInfo(0).normalizedTime % 1; //the current run cycle of the animation, looping from 0 - 1
                    
                    if (currentAnimTime>0.4f && currentAnimTime<1f){ Debug.Log(currentAnimTime);
                    // Only while no bite is running: the zombie claims lastzombiehit.
                    // Random.Range(0,2) returns 0 or 1, so half the time bitemount goes to 0 and
                    // bite mode starts on the next frame; otherwise damage is dealt.
                    if(playerMovement.bitemount>=20){
                        
                    playerMovement.lastzombiehit=this.gameObject;
                    if(Random.Range(0,2)==1 && playerMovement.bitemount>=20){
                        playerMovement.bitemount=0;
                    }else{
                    if(hasAttacked==false){
                    hasAttacked = true;
                    // This schedules the reset for the rest of the cycle, e.g. a 2 s clip at 0.6
                    // resets after 0.8 s, which allows at most one hit per loop.
                    Invoke(nameof(resetattack),anim.GetCurrentAnimatorStateInfo(0).length*(1-currentAnimTime));
                    playerHealth.hp -= damage;
                    }}}}
                }
                else
                {
                    anim.SetBool("attack", false);
                }
                // attacking is public and is not set here; when true, the zombie stops moving.
                if (!attacking)
                {
                    agent.speed = speedcurve.Evaluate(type);
                }
                else
                {
                    agent.speed = 0;
                }

            }
            else
            {
                // Setting the destination to its own position stops the chase.
                agent.destination = this.transform.position;
            }
            anim.SetFloat("speed", agent.velocity.magnitude*100);
            if (hp.hp <= 0)
            {
                foreach (Rigidbody rb in rigidbodies)
                {
                    rb.isKinematic = false;
                }
                // Moving under "tempobjects" takes the body out of ZombieSaveManager's children,
                // so dead zombies are not saved.
                this.transform.parent = GameObject.FindGameObjectWithTag("tempobjects").transform;
                Destroy(anim);
                Destroy(agent);
                // Removing the animator, agent and this script leaves the released rigidbodies as
                // a ragdoll.
                Destroy(this);
            }
        }
        else
        {
            if (this.gameObject == playerMovement.lastzombiehit)
            {
                anim.Play("bite");
                anim.SetBool("biting", true);
                this.transform.position = playerMovement.bitepoint.position;
                this.transform.rotation = playerMovement.bitepoint.rotation;
            }
        }
        // Stored after both modes run, for the check at 206 on the next frame.
        lastbitmount = playerMovement.bitemount;
    }
    private void makesound()
    {
        audioSource.clip = audioClips[Random.Range(0, audioClips.Length)];
        audioSource.Play();
        // While chasing, delays are halved: soundelay {4,10} gives 2–5 s instead of 4–10 s.
        if (timeseeplayer > 0)
        {
            Invoke("makesound", Random.Range(soundelay[0] / 2, soundelay[1] / 2));
        }
        else
        {
            Invoke("makesound", Random.Range(soundelay[0], soundelay[1]));
        }
    }

}
