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
        // Any collider entering reveals the parking point, not only the car.
        parking_point.SetActive(true);
        
    }
}
