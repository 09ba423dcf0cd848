/*
 * Shows parking_point when an object tagged "car" enters this trigger; Start and Update are empty.
 */
using UnityEngine;

public class Park : MonoBehaviour
{
    public GameObject parking_point;
    void Start()
    {
        
    }

    void Update()
    {
        
    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "car")
        {
            parking_point.SetActive(true);
        }
        
    }
}
