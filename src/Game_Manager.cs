/*
 * Runs one level: any key starts the scroller and music, then note hits and misses update score,
 * combo multiplier, health, speed and hit counts, and a results screen with hit percentage and
 * rank appears once the music stops. Normal_Hit, Good_Hit and Perfect_Hit add score at the current
 * multiplier before Note_Hit advances the combo, while Note_Missed resets it. Notes reach this
 * manager through the static instance assigned in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Game_Manager : MonoBehaviour
{
    /// <summary>
    /// Static fields default to null, so calls through this fail until this manager's Start has
    /// run.
    /// </summary>
    public static Game_Manager instance;

    public AudioSource music;
    public BeatScroller beat_scroller;
    public Text score_text;
    public Text multi_text;
    public Text health_text;
    public GameObject results_screen;
    public Text percent_hit_text;
    public Text normals_text, goods_text, perfects_text, misses_text, rank_text, final_score_text;
    public bool start_playing;
    public int current_score;
    public int current_multiplier;
    public int multiplier_tracker;
    /// <summary>
    /// Entry n is the number of hits needed to go from multiplier n+1 to n+2, so the multiplier
    /// tops out at the array length plus one.
    /// </summary>
    public int[] multiplier_thresholds;
    public int health = 3;
    public int score_per_note = 100;
    public int score_per_good_note = 125;
    public int score_per_perfect_note = 150;
    public int heal_combo_threshold = 3;
    public float speed_multi = 1f;

    /// <summary>
    /// These are floats so that the hit percentage is computed without integer truncation.
    /// </summary>
    public float total_notes, normal_hits, good_hits, perfect_hits, missed_hits;


    // Start is called before the first frame update
    void Start()
    {
        instance = this;

        score_text.text = "Score: 0";
        current_multiplier = 1;
        health_text.text = "HEALTH: " + health;

        // Counts the Note_Object components found at level start. The hit percentage divides by
        // this count.
        total_notes = FindObjectsOfType<Note_Object>().Length;
    }

    // Update is called once per frame
    void Update()
    {
        // Health is refreshed every frame because the hit and miss methods change it without
        // updating this text.
        health_text.text = "HEALTH: " + health;

        if (!start_playing)
        {
            if (Input.anyKeyDown)
            {
                start_playing = true;
                beat_scroller.has_started = true;
                music.Play();
            }
        } else
        {
            // Checking that the results screen is not yet active makes this block run once after
            // the music ends.
            if (!music.isPlaying && !results_screen.activeInHierarchy)
            {
                results_screen.SetActive(true);

                int sceneIndex = SceneManager.GetActiveScene().buildIndex;
                // The stored value defaults to 0. For example, finishing build index 2 with 2
                // stored saves 3.
                if (sceneIndex >= PlayerPrefs.GetInt("levels_unlocked")) 
                {
                    PlayerPrefs.SetInt("levels_unlocked", sceneIndex + 1);
                    Debug.Log("Unlocked Level n");
                }

                normals_text.text = normal_hits.ToString();
                goods_text.text = good_hits.ToString();
                perfects_text.text = perfect_hits.ToString();
                misses_text.text = missed_hits.ToString();

                float totalHit = normal_hits + good_hits + perfect_hits;
                // For example, 18 hits out of 20 notes gives 90.0, which is rank A.
                float percent = totalHit * 100f / total_notes;
                percent_hit_text.text = percent.ToString("F1") + "%";

                string rank = "F";
                // Every bound is strict, so exactly 60 percent still ranks F.
                if (percent > 60) {
                    rank = "D";

                    if (percent > 65)
                    {
                        rank = "C";

                        if (percent > 75)
                        {
                            rank = "B";

                            if (percent > 85)
                            {
                                rank = "A";

                                if (percent > 95)
                                {
                                    rank = "S";
                                }
                            }
                        }
                    }
                }
                rank_text.text = rank;
                final_score_text.text = current_score.ToString();
            }
        }
    }

    public void Note_Hit()
    {
        // With thresholds {4, 8}, four hits reach x2 and eight more reach x3. Then the index
        // equals the length and the multiplier stops rising.
        if (current_multiplier - 1 < multiplier_thresholds.Length)
        {
            multiplier_tracker++;

            if (multiplier_thresholds[current_multiplier - 1] <= multiplier_tracker)
            {
                multiplier_tracker = 0;

                current_multiplier++;
            }
        }

        // Once the combo reaches this multiplier, every further hit adds one health and 0.05
        // speed.
        if (current_multiplier >= heal_combo_threshold)
        {
            health += 1;

            speed_multi += 0.05f;
        }

        // This shows the score that the calling hit method added just before the call.
        score_text.text = "Score: " + current_score;
        multi_text.text = "Multiplier: x" + current_multiplier;
    }

    public void Note_Missed() 
    {
        current_multiplier = 1;
        multiplier_tracker = 0;

        multi_text.text = "Multiplier: x" + current_multiplier;

        missed_hits++;
        health -= 1; // Take Damage

        if (speed_multi > 1)
        {
            speed_multi -= 0.01f;
        }

        // Only an exact zero triggers the return to the menu.
        if (health == 0)
        {
            SceneManager.LoadSceneAsync("Start_Menu");
        }
    }

    public void Normal_Hit()
    {
        // Scoring comes before Note_Hit, so the note that crosses a threshold is scored at the old
        // multiplier.
        current_score += score_per_note * current_multiplier;
        Note_Hit();

        normal_hits++;
    }

    public void Good_Hit()
    {
        current_score += score_per_good_note * current_multiplier;
        Note_Hit();

        good_hits++;
    }

    public void Perfect_Hit()
    {
        current_score += score_per_perfect_note * current_multiplier;
        Note_Hit();

        perfect_hits++;
    }
}
