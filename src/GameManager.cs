using UnityEngine;

/// <summary>
/// The level's shared state: the scripts read and raise complete and fail, and the mechanic swaps
/// the cameras and canvas held here when the car is driven.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager instance;
    public static bool complete, fail;
    public GameObject Third_Person_Camera, Rcc_Camera, Rcc_Canvas;
    public GameObject objectives_panal;
    public Texture Sticker_car;
    public bool joy;
    public int OBJ_count = 1;

    void Awake()
    {
        instance = this;
        complete = false;
        fail = false;
    }
}
