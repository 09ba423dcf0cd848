using UnityEngine;

/// <summary>
/// The follow camera: while enabled it stands distance behind its target, along its own forward.
/// </summary>
public class MainCamera : MonoBehaviour
{
    public Transform target;
    public float distance = 4.2f;

    void LateUpdate()
    {
        transform.position = target.position - transform.forward * distance;
    }
}
