/*
 * While an object whose tag contains "mechanic" stays in this trigger, the marker's mesh and arrow
 * are hidden and the tools panel is shown; leaving the trigger reverses all three. The static
 * instance refers to the first Tools_Pick whose Start ran.
 */
using UnityEngine;
using DG.Tweening;

public class Tools_Pick : MonoBehaviour
{
    public GameObject Aroow;
    public static Tools_Pick instance;
    public GameObject tools_panal;
    void Start()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    void Update()
    {
        
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.gameObject.tag.Contains("mechanic"))
        {
            gameObject.GetComponent<MeshRenderer>().enabled = false;
            Aroow.SetActive(false);
                tools_panal.SetActive(true);
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag.Contains("mechanic"))
        {
            gameObject.GetComponent<MeshRenderer>().enabled = true;
            Aroow.SetActive(true);
            tools_panal.SetActive(false);
        }
    }
}
