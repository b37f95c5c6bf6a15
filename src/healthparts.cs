using UnityEngine;

public class healthparts : MonoBehaviour
{
    /// <summary>
    /// Total hp is the start value less the weighted loss of every part, copied into Health each
    /// frame.
    /// </summary>
    public float hp;
    public healthpart[] parts;
    public Health Health;

    float starthp;
    // Start is called before the first frame update
    void Start()
    {
        starthp = hp;
    }

    // Update is called once per frame
    void Update()
    {
        float health = 0;
        foreach(healthpart part in parts)
        {
            health += part.healthminus;
        }
        hp = starthp - health;
        // Overwrites Health.hp every frame, so damage applied straight to it does not last.
        Health.hp = hp;
    }
}
