using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A pickup popup: shows txt raised by offset, then removes itself after time.
/// </summary>
public class itemtext : MonoBehaviour
{
    public string txt;
    public float offset;

    [SerializeField] private Text text;
    [SerializeField] private float time = 2f;

    // Start is called before the first frame update
    void Start()
    {
        text.text = txt;
        text.transform.localPosition += Vector3.up * offset;
        Destroy(gameObject, time);
    }
}
