/*
 * Each frame, hides any bone whose Health is at or below zero by scaling it to zero, and shows it
 * at full scale otherwise. Every bone needs a Health component.
 */
using UnityEngine;

public class Dismemberment : MonoBehaviour
{
    [SerializeField] private Transform[] bones;
    [SerializeField] private GameObject shabloombloom;
    void Start()
    {
        
    }
    void Update()
    {
        for (int i = 0; i < bones.Length; i++)
        {
            if (bones[i].GetComponent<Health>().hp <= 0)
            {
                // The effect spawns only on the frame a bone is first hidden, because after that
                // its scale x is already zero.
                if (bones[i].localScale.x != 0)
                {
                    Instantiate(shabloombloom, bones[i].transform.position, bones[i].transform.rotation).transform.parent = GameObject.FindGameObjectWithTag("tempobjects").transform;
                }
                bones[i].localScale = Vector3.zero;
            }
            else
            {
                bones[i].localScale = Vector3.one;
            }
        }
    }
}
