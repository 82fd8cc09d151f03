/*
 * Handles one falling note. While the note is inside a trigger tagged Activator, pressing its key
 * hides the note, grades the hit by distance from y = 0, reports it to Game_Manager and spawns the
 * matching effect. If the note leaves the Activator while still active, that counts as a miss.
 */
using UnityEngine;

public class Note_Object : MonoBehaviour
{
    public GameObject hit_effect, good_effect, perfect_effect, miss_effect;

    public bool can_be_pressed;

    public KeyCode key_to_press;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(key_to_press))
        {
            if (can_be_pressed)
            {
                // This deactivation happens first, so if the exit callback runs afterward, its
                // activeSelf check skips the miss.
                gameObject.SetActive(false);

                // A distance above 0.25 is a normal hit, above 0.05 up to 0.25 is good, and 0.05
                // or less is perfect. For example, y = -0.1 gives a good hit.
                if (Mathf.Abs(transform.position.y) > 0.25)
                {
                    Game_Manager.instance.Normal_Hit();
                    Instantiate(hit_effect, transform.position, hit_effect.transform.rotation);
                }
                else
                {
                    if (Mathf.Abs(transform.position.y) > 0.05)
                    {
                        Game_Manager.instance.Good_Hit();
                        Instantiate(good_effect, transform.position, good_effect.transform.rotation);
                    }
                    else
                    {
                        if (Mathf.Abs(transform.position.y) <= 0.05)
                        {
                            Game_Manager.instance.Perfect_Hit();
                            Instantiate(perfect_effect, transform.position, perfect_effect.transform.rotation);
                        }
                    }
                }
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Activator")
        {
            can_be_pressed = true;
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        // A note already hidden by a hit is not counted as missed.
        if (gameObject.activeSelf)
        {
            if (other.tag == "Activator")
            {
                can_be_pressed = false;

                Game_Manager.instance.Note_Missed();
                Instantiate(miss_effect, transform.position, miss_effect.transform.rotation);
                
            }
        }
    }
}
