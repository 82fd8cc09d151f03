// The host's part: builds the scenes in code and runs a 0.1 s frame for each line of input, whose
// words are the keys held and the buttons clicked in it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    // Each level's notes, one beat apart from two beats above the activators, by lane.
    static readonly string[] charts = { "DFJKDFJKDFJKDFJK", "DJFKDJFKDJFK", "DFJKJFDFJKJFDK" };
    static readonly Dictionary<Component, string> shown = new Dictionary<Component, string>();

    public static void Main()
    {
        run(Enumerable.Repeat(Console.In, int.MaxValue).Select(input => input.ReadLine()).TakeWhile(line => line != null));
    }

    public static void run(IEnumerable<string> input)
    {
        PlayerPrefs.DeleteAll();
        Application.isPlaying = true;
        SceneManager.scenes_in_build = new[] { "Start_Menu", "Level_1", "Level_2", "Level_3" };
        SceneManager.build_scene = build;
        SceneManager.LoadScene("Start_Menu");
        show();
        // Application.Quit ends the run.
        foreach (var line in input.TakeWhile(_ => Application.isPlaying))
        {
            var keys = new List<KeyCode>();
            foreach (var word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                if (Enum.TryParse(word, true, out KeyCode key) && Enum.IsDefined(key))
                {
                    keys.Add(key);
                }
                else
                {
                    click(word);
                }
            }
            Engine.run_frame(0.1f, keys);
            show();
        }
    }

    // A click calls the Start_Menu method the button is named after; a locked button does nothing.
    static void click(string word)
    {
        var button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.gameObject.name == word);
        if (button == null)
        {
            Console.WriteLine("no key or button: " + word);
        }
        else if (button.interactable)
        {
            typeof(Start_Menu).GetMethod(word).Invoke(Object.FindObjectsOfType<Start_Menu>()[0], null);
        }
    }

    // Prints each Text, Button and SpriteRenderer on screen whose value changed since last printed.
    static void show()
    {
        foreach (var component in Object.FindObjectsOfType<Component>())
        {
            var value = component is Text text ? text.text
                : component is Button button ? (button.interactable ? "open" : "locked")
                : (component as SpriteRenderer)?.sprite?.name;
            if (value != null && shown.GetValueOrDefault(component) != value)
            {
                shown[component] = value;
                Console.WriteLine(component.gameObject.name + ": " + value);
            }
        }
    }

    static void build(string name)
    {
        shown.Clear();
        Console.WriteLine("== " + name + " ==");
        if (name == "Start_Menu")
        {
            add<Start_Menu>("Start_Menu");
            add<Level_Manager>("Level_Manager").buttons = new[] { "play_game", "level_2", "level_3" }.Select(b => add<Button>(b)).ToArray();
            add<Button>("quit_game");
            return;
        }
        var manager = add<Game_Manager>("Game_Manager");
        manager.multiplier_thresholds = new[] { 4, 8 };
        var results = add<Start_Menu>("results_screen").transform;
        manager.results_screen = results.gameObject;
        // A Text for each of the manager's; all but these three sit on the results screen.
        foreach (var field in typeof(Game_Manager).GetFields().Where(f => f.FieldType == typeof(Text)))
        {
            var on_results = !new[] { "score_text", "multi_text", "health_text" }.Contains(field.Name);
            field.SetValue(manager, add<Text>(field.Name, on_results ? results : null));
        }
        add<Button>("start_menu", results);
        manager.results_screen.SetActive(false);

        int level = SceneManager.GetActiveScene().buildIndex;
        var scroller = manager.beat_scroller = add<BeatScroller>("BeatScroller");
        scroller.beat_tempo = 90 + 30 * level;
        foreach (var lane in "DFJK")
        {
            var activator = in_lane<Button_Controller>(lane, "activator_" + lane, null, 0);
            activator.gameObject.tag = "Activator";
            activator.keyToPress = key(lane);
            activator.buttonPressed = new Sprite { name = "pressed" };
            activator.buttonUnpressed = activator.gameObject.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "unpressed" };
        }
        var effects = new[] { "hit", "good", "perfect", "miss" }.Select(effect).ToArray();
        var chart = charts[level - 1];
        for (int i = 0; i < chart.Length; i++)
        {
            var note = in_lane<Note_Object>(chart[i], "note", scroller.transform, 2 + i);
            note.key_to_press = key(chart[i]);
            note.hit_effect = effects[0];
            note.good_effect = effects[1];
            note.perfect_effect = effects[2];
            note.miss_effect = effects[3];
        }
        // Long enough for the last note to pass the activators.
        manager.music = add<AudioSource>("music");
        manager.music.clip_length = (chart.Length + 3) * 60f / scroller.beat_tempo;
    }

    static T add<T>(string name, Transform parent = null) where T : Component, new()
    {
        var obj = new GameObject(name);
        obj.transform.parent = parent;
        return obj.AddComponent<T>();
    }

    // An object of lane D, F, J or K whose collider reaches about one unit above and below it.
    static T in_lane<T>(char lane, string name, Transform parent, float y) where T : Component, new()
    {
        var component = add<T>(name, parent);
        component.transform.position = new Vector3("DFJK".IndexOf(lane) * 2 - 3, y, 0);
        component.gameObject.AddComponent<Collider2D>().size = new Vector3(1, 1, 0);
        return component;
    }

    static KeyCode key(char lane) => Enum.Parse<KeyCode>(lane.ToString());

    // An effect's prefab: kept out of the scene, so only its copies run.
    static GameObject effect(string sprite)
    {
        var prefab = add<FX_Object>("effect").gameObject;
        prefab.AddComponent<SpriteRenderer>().sprite = new Sprite { name = sprite };
        Engine.scene.Remove(prefab);
        return prefab;
    }
}
