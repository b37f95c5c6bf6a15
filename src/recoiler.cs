using UnityEngine;

public class recoiler : MonoBehaviour
{
    [SerializeField] private float returnspeed = 10f;

    private Vector3 restpos;

    // Start is called before the first frame update
    void Start()
    {
        restpos = transform.localPosition;
    }

    // Update is called once per frame
    void Update()
    {
        transform.localPosition = Vector3.Lerp(transform.localPosition, restpos, returnspeed * Time.deltaTime);
    }

    /// <summary>
    /// Kicks back along the local back direction; Update eases it back to rest.
    /// </summary>
    public void recoil(float amount)
    {
        transform.localPosition -= transform.localRotation * Vector3.forward * amount;
    }
}
