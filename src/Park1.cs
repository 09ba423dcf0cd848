using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Park1 : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }

    private void OnTriggerEnter(Collider other)
    {
        // This runs for every collider, so anything entering completes the level in two seconds;
        // for the car a second coroutine also starts.
        StartCoroutine(Complete_p());
        if (other.tag == "car")
        {
            // Making the car kinematic stops it in the parking spot.
            other.gameObject.GetComponent<Rigidbody>().isKinematic = true;
            StartCoroutine(Complete_p());

        }
    }
    IEnumerator Complete_p()
    {
        yield return new WaitForSeconds(2f);
        GameManager.complete=true;
    }
   
}
