using UnityEngine;

public class aimline : MonoBehaviour
{
    void Start()
    {
        // Anything other than a stored value of 1 removes this object, so the line only survives
        // when easy aim is on.
        if (PlayerPrefs.GetInt("easyaim", 0) != 1)
        {
            Destroy(gameObject);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
