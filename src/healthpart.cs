using UnityEngine;

public class healthpart : MonoBehaviour
{
    float starthealth;
    /// <summary>
    /// Damage taken since Start, scaled by damagemult: 100 down to 70 with mult 2 gives 60.
    /// </summary>
    public float healthminus;
    public float damagemult;

    // Start is called before the first frame update
    void Start()
    {
        starthealth = GetComponent<Health>().hp;
    }

    // Update is called once per frame
    void Update()
    {
        healthminus = (starthealth - GetComponent<Health>().hp) * damagemult;
    }
}
