/*
 * When an object tagged "car" enters this trigger, its Rigidbody becomes kinematic, which stops
 * physics from moving it, and GameManager.complete is set two seconds of game time later.
 */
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
        if (other.tag == "car")
        {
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
