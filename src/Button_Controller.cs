using UnityEngine;

public class Button_Controller : MonoBehaviour
{
    SpriteRenderer spriteRenderer;
    public Sprite buttonUnpressed;
    public Sprite buttonPressed;
    public KeyCode keyToPress;

    // Start is called before the first frame update
    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        // Press and release are checked separately. If both happen in one frame, the release runs
        // second and the sprite ends unpressed.
        if (Input.GetKeyDown(keyToPress))
        {
            spriteRenderer.sprite = buttonPressed;
        }

        if (Input.GetKeyUp(keyToPress))
        {
            spriteRenderer.sprite = buttonUnpressed;
        }
    }
}
