using UnityEngine;

/// <summary>
/// Moves the attached note track downward once has_started is set.
/// </summary>
public class BeatScroller : MonoBehaviour
{
    public float beat_tempo;
    public bool has_started;
   

    // Start is called before the first frame update
    void Start()
    {
        // Converts beats per minute to beats per second, so 120 becomes 2 units per second.
        beat_tempo = beat_tempo / 60f;
    }

    // Update is called once per frame
    void Update()
    {
        if (has_started)
        {
            // Scaled by deltaTime, so speed is frame-rate independent. speed_multi raises or
            // lowers it with combos and misses.
            transform.position -= new Vector3(0f, beat_tempo * Game_Manager.instance.speed_multi * Time.deltaTime, 0f);
        }
    }
}
