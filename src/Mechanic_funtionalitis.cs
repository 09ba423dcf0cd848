/*
 * Runs a mechanic character's repair minigame, with each step chosen by the saved "Level" value in
 * PlayerPrefs. Start sets up the workshop and the car's starting texture. Walking into a repair
 * station's trigger snaps the mechanic onto that station, sets Animator flags, shows the hold
 * button and moves the camera in. While the button is held, repair() sets working and Update fills
 * the work_done bar; stop() clears it. When the bar is full, Update applies the level's result and
 * starts a coroutine that either sets GameManager.complete or opens the test drive, whose button
 * calls Drive to hand control to the car.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Mechanic_funtionalitis : MonoBehaviour
{
    /// <summary>
    /// Hidden in Start and switched on only when the first stage of level 7 finishes.
    /// </summary>
    public GameObject light;
    /// <summary>
    /// Shown only by Test_drive, at the same moment that gate is hidden.
    /// </summary>
    public GameObject Environment;
    public GameObject gate;
    public Material paint_material;
    /// <summary>
    /// Paint_texture is applied when the level 4 bar fills; paint_to_texture is the car's texture
    /// at the start of level 4.
    /// </summary>
    public Texture Paint_texture, paint_to_texture;
    /// <summary>
    /// Visual shown while the level 4 button is held and hidden on release or when the bar fills.
    /// </summary>
    public GameObject paint;
    public Material Material_dent;
    /// <summary>
    /// Overwritten in Start by the object tagged "car", so any Inspector value is replaced.
    /// </summary>
    public GameObject Car;
    /// <summary>
    /// Looked up by tag each Update frame; OnTriggerEnter and the coroutines use the last value
    /// found and expect it to carry a MainCamera component.
    /// </summary>
    GameObject camera;
    /// <summary>
    /// anim_button is replaced in Start by the object tagged "button_a"; test_drive_button comes
    /// only from the Inspector.
    /// </summary>
    public GameObject anim_button, test_drive_button;
    /// <summary>
    /// Its fillAmount, from 0 to 1, is the repair progress, and Update treats a nearly full bar as
    /// the completion signal.
    /// </summary>
    public UnityEngine.UI.Image work_done;
    /// <summary>
    /// True from repair() until stop() or a full bar; the bar grows only while it is true.
    /// </summary>
    public bool working;
    /// <summary>
    /// Found by tag in Start and looked up again two seconds later by wait_start.
    /// </summary>
    public GameObject Bonet;
    
    void Start()
    {
        // The workshop starts with the gate shown, the outside environment hidden and the light
        // off; Test_drive later reverses the gate and the environment.
        light.SetActive(false);
        gate.SetActive(true);
        Environment.SetActive(false);
        // Game time must run, because both the fill rate and every WaitForSeconds here depend on
        // Time.timeScale.
        Time.timeScale = 1;
        Car= GameObject.FindGameObjectWithTag("car");
        anim_button = GameObject.FindGameObjectWithTag("button_a");
        anim_button.SetActive(false);
        test_drive_button.SetActive(false);
        Bonet = GameObject.FindGameObjectWithTag("Bonet");
        StartCoroutine(wait_start());
        if (PlayerPrefs.GetInt("Level") == 4)
        {
            // sharedMaterial changes the material asset used by every renderer that shares it, not
            // a per-object copy, so the texture set here also shows on those renderers.
            Car.GetComponent<MeshRenderer>().sharedMaterial.mainTexture= paint_to_texture;
        }
        if (PlayerPrefs.GetInt("Level") == 5)
        {
            // Level 5 starts with no main texture; the sticker texture from GameManager is applied
            // when the bar fills.
            Car.GetComponent<MeshRenderer>().sharedMaterial.mainTexture=null;
        }
    }

    void Update()
    {
        // The lookup repeats every frame, so the reference follows whichever object currently
        // carries the MainCamera tag.
        camera = GameObject.FindGameObjectWithTag("MainCamera");
        // The threshold is 0.98 rather than 1 so the fill's float steps (0.002 a frame at 60 fps) still count.
        // Nothing resets the bar in most levels, so this block runs every frame afterwards and
        // starts a new coroutine each time.
        if (work_done.fillAmount >=.98f)
        {
            Debug.Log(GameManager.complete);
            // Levels 1, 3, 4 and 5 finish through complete_p after six seconds, levels 2 and 6
            // open the test drive, and levels 7 and 8 have two stages counted by
            // GameManager.instance.OBJ_count.
            if (PlayerPrefs.GetInt("Level") == 1)
            {
                StartCoroutine(complete_p());
                Sound_Manager.instance.tyre.Stop();
            }
            else if (PlayerPrefs.GetInt("Level") == 2)
            {
                StartCoroutine(Test_drive() );
                Sound_Manager.instance.tyre.Stop();
            }
            
                
            else if (PlayerPrefs.GetInt("Level") == 3)
            {
                gameObject.GetComponent<Animator>().SetBool("Dent", false);
                // Assigning .material gives this renderer its own material instance, unlike the
                // sharedMaterial edits used on other levels.
                Car.GetComponent<MeshRenderer>().material = Material_dent;
                Car.GetComponent<Animator>().enabled = true;
                Sound_Manager.instance.hammer.Stop();
                StartCoroutine(complete_p());
            }
             else if (PlayerPrefs.GetInt("Level") == 4)
            {
                paint.SetActive(false);
                Car.GetComponent<MeshRenderer>().sharedMaterial.mainTexture=Paint_texture;
                gameObject.GetComponent<Animator>().SetBool("Paint", false);
                Sound_Manager.instance.paint.Stop();
                StartCoroutine(complete_p());
            }
             else if (PlayerPrefs.GetInt("Level") == 5)
            {
               
                Car.GetComponent<MeshRenderer>().sharedMaterial.mainTexture=GameManager.instance.Sticker_car;
                gameObject.GetComponent<Animator>().SetBool("Sticker", false);
                StartCoroutine(complete_p());
            }

              else if (PlayerPrefs.GetInt("Level") == 6)
            {

                StartCoroutine(Test_drive());
                Sound_Manager.instance.paint.Stop();
                Sound_Manager.instance.tyre.Stop();
            }
             else if (PlayerPrefs.GetInt("Level") == 7)
            {
                // An OBJ_count of 1 marks the first stage. The counter becomes 2 and the bar is
                // reset to 0 so later frames skip this block, and the camera script is turned back
                // on at distance 4.2. For example, with OBJ_count at 1 and fill at 0.98, the light
                // turns on and fill drops to 0; the next full bar takes the else branch.
                if (GameManager.instance.OBJ_count == 1)
                {
                    Sound_Manager.instance.tyre.Stop();
                    gameObject.GetComponent<Animator>().SetBool("Light", false);
                    light.SetActive(true);
                    GameManager.instance.OBJ_count += 1;
                    GameManager.instance.joy = false;
                    camera.GetComponent<MainCamera>().distance = 4.2f;
                    camera.GetComponent<MainCamera>().enabled = true;
                    work_done.fillAmount = 0;
                }
                else
                {
                    StartCoroutine(complete_p());
                    Sound_Manager.instance.tyre.Stop();
                }
            }
             else if (PlayerPrefs.GetInt("Level") == 8)
            {
                // Level 8 follows the same two stages as level 7 with the sticker as the first
                // stage; its second full bar waits 4 s in waits and then 6 s in complete_p, 10 s
                // in all.
                if (GameManager.instance.OBJ_count == 1)
                {
                    Sound_Manager.instance.tyre.Stop();
                    Car.GetComponent<MeshRenderer>().sharedMaterial.mainTexture = GameManager.instance.Sticker_car;
                    gameObject.GetComponent<Animator>().SetBool("Sticker", false);
                    GameManager.instance.OBJ_count += 1;
                    GameManager.instance.joy = false;
                    camera.GetComponent<MainCamera>().distance = 4.2f;
                    camera.GetComponent<MainCamera>().enabled = true;
                    work_done.fillAmount = 0;
                }
                else
                {
                   
                    StartCoroutine(waits());
                }
            }
            // After any level's branch, the work stops, the Animator moves from "Wheel" to "ruk"
            // and the hold button is hidden, so the bar can no longer grow until repair() runs
            // again.
            working = false;
            gameObject.GetComponent<Animator>().SetBool("Wheel", false);
            gameObject.GetComponent<Animator>().SetBool("ruk", true);
            anim_button.SetActive(false);

        }
        if (working)
        {
            // Progress is counted per second of game time: 0.98 / 0.12 is about 8 s at any frame rate.
            work_done.fillAmount += .12f * Time.deltaTime;
        }
    }
    /// <summary>
    /// Each branch hides the station it touched, so that station cannot fire again, and copies the
    /// station's rotation onto the mechanic. Where the branch goes further, it moves the mechanic
    /// onto the station and sets "anim.stop" to 0, which holds the animation until repair() sets it
    /// to 1. It also shows the hold button and sets the camera distance, and camera_stop then turns
    /// off the camera script 0.05 s later.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
       
        // The wheel station runs on any level; Wait clears "Wheel" after 1.5 s only on level 1.
        if (other.gameObject.tag == "wheel")
        {
            gameObject.transform.rotation = other.gameObject.transform.rotation;
            gameObject.GetComponent<Animator>().SetBool("Wheel", true);
            transform.rotation = other.gameObject.transform.rotation;
            transform.position = other.transform.position;
            other.gameObject.SetActive(false);
            gameObject.GetComponent<Animator>().SetFloat("anim.stop", 0);
            StartCoroutine(Wait());
            anim_button.SetActive(true);
            camera.GetComponent<MainCamera>().distance = 2.5f;
            StartCoroutine(camera_stop());
            camera.transform.localRotation = Quaternion.Euler(camera.transform.localRotation.x, 90, camera.transform.localRotation.z);
            gameObject.transform.rotation = other.gameObject.transform.rotation;
            
        }
        else if (other.name.Contains("Repair Engine"))
        {
            gameObject.transform.rotation = other.gameObject.transform.rotation;
            other.gameObject.SetActive(false);
            if (PlayerPrefs.GetInt("Level") == 2 || PlayerPrefs.GetInt("Level") == 8)
            {
                Bonet.GetComponent<Animator>().SetBool("open", true);
                gameObject.GetComponent<Animator>().SetBool("Bonet", true);
            }
           
            gameObject.transform.rotation = other.gameObject.transform.rotation;
            transform.position = other.transform.position;
            gameObject.GetComponent<Animator>().SetFloat("anim.stop", 0);
            StartCoroutine(Wait());
            anim_button.SetActive(true);
            camera.GetComponent<MainCamera>().distance = 2f;
            StartCoroutine(camera_stop());
            camera.transform.localRotation = Quaternion.Euler(camera.transform.localRotation.x, 0, camera.transform.localRotation.z);
            gameObject.transform.rotation = other.gameObject.transform.rotation;

        }
        else if (other.name.Contains("Repair Dent"))
        {
            gameObject.transform.rotation = other.gameObject.transform.rotation;
            other.gameObject.SetActive(false);
            if (PlayerPrefs.GetInt("Level") == 3)
            {
                transform.rotation = other.gameObject.transform.rotation;
                transform.position = other.transform.position;
                gameObject.GetComponent<Animator>().SetBool("Dent", true);
                gameObject.GetComponent<Animator>().SetFloat("anim.stop", 0);
                anim_button.SetActive(true);
                camera.GetComponent<MainCamera>().distance = 2f;
                StartCoroutine(camera_stop());
                camera.transform.localRotation = Quaternion.Euler(camera.transform.localRotation.x, 90, camera.transform.localRotation.z);
                transform.position = other.transform.position;
                gameObject.transform.rotation = other.gameObject.transform.rotation;

            }
           
        }
        else if (other.name.Contains("Repair Paint"))
        {
            gameObject.transform.rotation = other.gameObject.transform.rotation;
            other.gameObject.SetActive(false);
            if (PlayerPrefs.GetInt("Level") == 4)
            {
                transform.rotation = other.gameObject.transform.rotation;
                transform.position = other.transform.position;
                gameObject.GetComponent<Animator>().SetBool("Paint", true);
                gameObject.GetComponent<Animator>().SetFloat("anim.stop", 0);
                anim_button.SetActive(true);
                camera.GetComponent<MainCamera>().distance = 2f;
                StartCoroutine(camera_stop());
                camera.transform.localRotation = Quaternion.Euler(camera.transform.localRotation.x, 90, camera.transform.localRotation.z);
                gameObject.transform.rotation = other.gameObject.transform.rotation;

            }
          
        }
        else if (other.name.Contains("Repair Stickers"))
        {
            gameObject.transform.rotation = other.gameObject.transform.rotation;
            other.gameObject.SetActive(false);
            if (PlayerPrefs.GetInt("Level") == 5 || PlayerPrefs.GetInt("Level") == 8)
            {
                transform.rotation = other.gameObject.transform.rotation;
                transform.position = other.transform.position;
                gameObject.GetComponent<Animator>().SetBool("Sticker", true);
                gameObject.GetComponent<Animator>().SetFloat("anim.stop", 0);
                anim_button.SetActive(true);
                camera.GetComponent<MainCamera>().distance = 2f;
                StartCoroutine(camera_stop());
                camera.transform.localRotation = Quaternion.Euler(camera.transform.localRotation.x, 90, camera.transform.localRotation.z);
                gameObject.transform.rotation = other.gameObject.transform.rotation;
            }

          
        }
        else if (other.name.Contains("Repair oil"))
        {
            
            gameObject.transform.rotation = other.gameObject.transform.rotation;
            other.gameObject.SetActive(false);
            if (PlayerPrefs.GetInt("Level") == 6)
            {
                Bonet.GetComponent<Animator>().SetBool("open", true);
                gameObject.GetComponent<Animator>().SetBool("Bonet", true);
            }
           
            transform.rotation = other.gameObject.transform.rotation;
            transform.position = other.transform.position;
            gameObject.GetComponent<Animator>().SetFloat("anim.stop", 0);
            StartCoroutine(Wait());
            anim_button.SetActive(true);
            camera.GetComponent<MainCamera>().distance = 2f;
            StartCoroutine(camera_stop());
            camera.transform.localRotation = Quaternion.Euler(camera.transform.localRotation.x, 0, camera.transform.localRotation.z);
            gameObject.transform.rotation = other.gameObject.transform.rotation;
        }
        else if (other.name.Contains("Repair  Light"))
        {
            other.gameObject.SetActive(false);
            if (PlayerPrefs.GetInt("Level") == 7)
            {
                gameObject.GetComponent<Animator>().SetBool("Light", true);
            }
            transform.rotation = other.gameObject.transform.rotation;
            transform.position = other.transform.position;
            gameObject.GetComponent<Animator>().SetFloat("anim.stop", 0);
            anim_button.SetActive(true);
            camera.GetComponent<MainCamera>().distance = 2f;
            StartCoroutine(camera_stop());
            camera.transform.localRotation = Quaternion.Euler(camera.transform.localRotation.x, 0, camera.transform.localRotation.z);
            gameObject.transform.rotation = other.gameObject.transform.rotation;
        }

    
        
    }

    /// <summary>
    /// Called by the hold button. The sound per level matches the one stop() and Update silence.
    /// </summary>
    public void repair()
    {
        // Level 8 has no branch here, so holding plays no sound there but still starts the work.
        if (PlayerPrefs.GetInt("Level") == 1 || PlayerPrefs.GetInt("Level") == 2 || PlayerPrefs.GetInt("Level") == 6)
        {
            Sound_Manager.instance.tyre.Play();
        }
        else if (PlayerPrefs.GetInt("Level") == 3)
        {
            Sound_Manager.instance.hammer.Play();
        }
        else if (PlayerPrefs.GetInt("Level") == 4)
        {
            Sound_Manager.instance.paint.Play();
            paint.SetActive(true);
        }
        else if (PlayerPrefs.GetInt("Level") == 5)
        {

            Sound_Manager.instance.paint.Play();
        }
        else if (PlayerPrefs.GetInt("Level") == 7)
        {

            Sound_Manager.instance.tyre.Play();
        }
        // Setting "anim.stop" to 1 lets the held repair animation play; stop() sets it back to 0.
        gameObject.GetComponent<Animator>().SetFloat("anim.stop",1);
        working = true;

    }
    /// <summary>
    /// Runs when the hold button is released. The fill is not reset, so the next hold continues
    /// from where the bar stopped.
    /// </summary>
    public void stop()
    {
        if (PlayerPrefs.GetInt("Level") == 1 || PlayerPrefs.GetInt("Level") == 2 || PlayerPrefs.GetInt("Level") == 6 || PlayerPrefs.GetInt("Level") == 7)
        {
            Sound_Manager.instance.tyre.Stop();
        }
        else if (PlayerPrefs.GetInt("Level") == 3)
        {
            Sound_Manager.instance.hammer.Stop();
        }
        else if (PlayerPrefs.GetInt("Level") == 4)
        {
            Sound_Manager.instance.paint.Stop();
            paint.SetActive(false);
        }
        else if (PlayerPrefs.GetInt("Level") == 5)
        {

            Sound_Manager.instance.paint.Stop();
        }
        working = false;
        gameObject.GetComponent<Animator>().SetFloat("anim.stop", 0);
    }

    /// <summary>
    /// Hands control from the mechanic to the car: the car's first child is shown, its Rigidbody
    /// stops being kinematic so physics moves it, the third-person camera gives way to the RCC
    /// camera and canvas, and the bonnet closes. Deactivating the mechanic also stops its Update
    /// and any running coroutines.
    /// </summary>
    public void Drive()
    {
        Sound_Manager.instance.click.Play();
        test_drive_button.SetActive(false);
        Car.transform.GetChild(0).gameObject.SetActive(true);
        Car.GetComponent<Rigidbody>().isKinematic = false;
        GameManager.instance.joy = true;
        GameManager.instance.Third_Person_Camera.SetActive(false);
        GameManager.instance.Rcc_Camera.SetActive(true);
        GameManager.instance.Rcc_Canvas.SetActive(true);
        Bonet.GetComponent<Animator>().SetBool("open", false);
        gameObject.SetActive(false);
    }
    /// <summary>
    /// Runs 1.5 s after the wheel, engine or oil station is entered: it ends the Wheel animation on
    /// level 1, turns off the camera script, and closes the bonnet again on levels 2 and 6.
    /// </summary>
    IEnumerator Wait()
    {
        yield return new WaitForSeconds(1.5f);
        if (PlayerPrefs.GetInt("Level") == 1)
        {
            gameObject.GetComponent<Animator>().SetBool("Wheel", false);
        }
       camera.GetComponent<MainCamera>().enabled = false;
        if (PlayerPrefs.GetInt("Level") == 2)
        {
            Bonet.GetComponent<Animator>().SetBool("open", false);
            gameObject.GetComponent<Animator>().SetBool("Bonet", false);
        }
        else if (PlayerPrefs.GetInt("Level") == 6)
        {
            Bonet.GetComponent<Animator>().SetBool("open", false);
            gameObject.GetComponent<Animator>().SetBool("Bonet", false);
        }
    }
    public IEnumerator  wait_start()
    {
        yield return new WaitForSeconds(2f);
        Bonet = GameObject.FindGameObjectWithTag("Bonet");
    }
    IEnumerator camera_stop()
    {
        yield return new WaitForSeconds(.05f);
       camera.GetComponent<MainCamera>().enabled = false;
    }

    /// <summary>
    /// Sets the static GameManager.complete flag after six seconds of game time, so the delay
    /// stretches or stops with Time.timeScale.
    /// </summary>
    public IEnumerator complete_p()
    {
        yield return new WaitForSeconds(6f);
        GameManager.complete = true;
    }

    /// <summary>
    /// Opens the gate, shows the environment, closes the bonnet with its "close" flag and plays the
    /// mechanic's Engine animation; the test-drive button appears 3 s later, and Drive hides it
    /// again.
    /// </summary>
    public IEnumerator Test_drive()
    {
        gate.SetActive(false);
        Environment.SetActive(true);
        Time.timeScale = 1f;
        Bonet.GetComponent<Animator>().SetBool("close", true);
        gameObject.GetComponent<Animator>().SetBool("Engine", true);
        yield return new WaitForSeconds(3);
        test_drive_button.SetActive(true);
    }
   /// <summary>
   /// Adds a four-second delay in front of complete_p for the second stage of level 8.
   /// </summary>
   public  IEnumerator waits()
    {
        yield return new WaitForSeconds(4);
        StartCoroutine(complete_p());
    }
}
