/*
 * Runs the whole game through Program.run on scripted input lines and checks the printed scene
 * changes and the state left in Game_Manager and PlayerPrefs. Scripts made by iterators run
 * lazily: code after a yield runs once the previous line's frame, and any scene load it queued,
 * has finished, so a test can read or change the level just built. Program.run clears PlayerPrefs
 * first, so each run starts on a fresh save.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

// The engine's state is shared.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// The menu as show prints it on a fresh save: the header from build, then the four buttons in
    /// the order build adds them.
    /// </summary>
    const string fresh_menu = "== Start_Menu ==\nplay_game: open\nlevel_2: locked\nlevel_3: locked\nquit_game: open\n";

    static string run(IEnumerable<string> lines)
    {
        var output = new StringWriter();
        Console.SetOut(output);
        Program.run(lines);
        return output.ToString();
    }

    /// <summary>
    /// Blank lines are frames with no key held and nothing clicked.
    /// </summary>
    static IEnumerable<string> frames(int count) => Enumerable.Repeat("", count);

    // Starts the level and presses each note's key as it reaches its activator until `hits` notes
    // are hit; ends when the results open or the level is left.
    static IEnumerable<string> play(int hits = 99)
    {
        // The first key starts the level; Space has no activator, so it hits no note.
        yield return "Space";
        var manager = Game_Manager.instance;
        while (!manager.results_screen.activeSelf && SceneManager.GetActiveScene().buildIndex > 0)
        {
            // Notes start at y 2 + i and activators at 0; waiting for y < 0.5 presses within half
            // a unit, nearer than the one-unit reach at which their colliders overlap.
            var notes = Object.FindObjectsOfType<Note_Object>().Where(n => n.can_be_pressed && n.transform.position.y < 0.5f);
            // Past the target count, blank lines let the remaining notes pass unpressed.
            yield return manager.normal_hits + manager.good_hits + manager.perfect_hits < hits ? string.Join(" ", notes.Select(n => n.key_to_press)) : "";
        }
    }

    [Fact]
    public void menu_buttons_open_the_levels_finished_and_the_next()
    {
        // level_3 is locked on a fresh save; nothing runs after quit_game.
        var output = run(new[] { "level_3", "play_game" }.Concat(play()).Append("start_menu")
            .Append("level_2").Concat(play()).Append("start_menu")
            .Append("level_3").Concat(play()).Append("start_menu")
            .Append("play_game").Concat(play()).Append("start_menu").Append("quit_game").Append("play_game"));
        // The first click does nothing, so play_game's opens Level_1 straight after the fresh
        // menu.
        Assert.StartsWith(fresh_menu + "== Level_1 ==", output);
        Assert.Contains("play_game: open\nlevel_2: open\nlevel_3: locked\n", output);
        Assert.Contains("== Level_3 ==", output);
        // Level_3 saves 4, more than there are buttons; Level_1 after it lowers nothing.
        Assert.EndsWith(fresh_menu.Replace("locked", "open"), output);
        Assert.Equal(4, PlayerPrefs.GetInt("levels_unlocked"));
        Assert.False(Application.isPlaying);
    }

    [Fact]
    public void the_first_key_starts_the_music_and_the_scroll()
    {
        run(lines());

        IEnumerable<string> lines()
        {
            yield return "play_game";
            yield return "";
            var manager = Game_Manager.instance;
            Assert.Equal(0f, manager.beat_scroller.transform.position.y);
            Assert.False(manager.music.isPlaying);
            manager.speed_multi = 1.5f;
            yield return "J";
            yield return "";
            // Two 0.1 s frames, J's own and the next, at 0.2 per frame times 1.5 give 0.6, so the
            // scroll moves in the key's own frame.
            Assert.Equal(-0.6f, manager.beat_scroller.transform.position.y, 0.001f);
            Assert.True(manager.music.isPlaying);
        }
    }

    [Fact]
    public void an_activator_is_pressed_from_key_down_to_key_up()
    {
        run(lines());

        IEnumerable<string> lines()
        {
            yield return "play_game";
            // Index 1 is F: activators join the scene in D, F, J, K order and FindObjectsOfType
            // keeps scene order.
            var sprite = Object.FindObjectsOfType<Button_Controller>()[1].GetComponent<SpriteRenderer>();
            foreach (var (line, shown) in new[] { ("F", "pressed"), ("F", "pressed"), ("", "unpressed") })
            {
                yield return line;
                Assert.Equal(shown, sprite.sprite.name);
            }
        }
    }

    [Fact]
    public void a_hit_scores_by_its_distance_from_the_activator()
    {
        // Frame k has moved the notes 0.2 k down: K's press finds none, D's from y = 2 is at 0.6.
        var lines = frames(27).ToArray();
        lines[0] = "play_game";
        lines[1] = "Space";
        lines[3] = "K";
        lines[7] = "D";
        lines[14] = "F";
        lines[20] = "J";
        var shown = run(lines).Split('\n').Where(line => line.StartsWith("score") || line.StartsWith("effect"));
        // Frame 14 brings F's note from 3 to 0.2 and frame 20 J's from 4 to 0, so gaps of 0.6, 0.2
        // and 0 add 100, 125 and 150.
        Assert.Equal(new[] { "score_text: Score: 0", "score_text: Score: 100", "effect: hit", "score_text: Score: 225", "effect: good",
            "score_text: Score: 375", "effect: perfect" }, shown);
        // The first two effects have lasted their second.
        Assert.Equal("perfect", Object.FindObjectsOfType<FX_Object>().Single().GetComponent<SpriteRenderer>().sprite.name);
        // The 16 notes less the three hit; K's note from 5 is only at -0.4, still overlapping its
        // activator, so none has been missed.
        Assert.Equal(13, Object.FindObjectsOfType<Note_Object>().Length);
        Assert.Equal(0, Game_Manager.instance.missed_hits);
    }

    [Fact]
    public void the_combo_raises_the_multiplier_then_heals_and_speeds_up()
    {
        run(new[] { "play_game" }.Concat(play()));
        var manager = Game_Manager.instance;
        Assert.Equal("Multiplier: x3", manager.multi_text.text);
        Assert.Equal(8, manager.health);
        Assert.Equal(1.25f, manager.speed_multi, 0.001f);
    }

    [Fact]
    public void three_misses_end_the_level()
    {
        var output = run(new[] { "play_game", "Space" }.Concat(frames(40)));
        Assert.Contains("multi_text: Multiplier: x1\nhealth_text: HEALTH: 2\neffect: miss\n", output);
        Assert.Contains("health_text: HEALTH: 1\neffect: miss\n", output);
        Assert.EndsWith(fresh_menu, output);
        Assert.Equal(3, Game_Manager.instance.missed_hits);
        Assert.Equal(1f, Game_Manager.instance.speed_multi);
    }

    [Fact]
    public void the_results_open_once_when_the_music_stops()
    {
        var output = run(new[] { "play_game" }.Concat(play(14)).Concat(frames(3)));
        var manager = Game_Manager.instance;
        // 14 of Level_1's 16 notes.
        Assert.Contains("percent_hit_text: 87.5%\n", output);
        Assert.Contains($"misses_text: 2\nrank_text: A\nfinal_score_text: {manager.current_score}\nstart_menu: open\n", output);
        // Three frames run with the results open, yet the unlock is logged once.
        Assert.Single(output.Split('\n'), line => line == "Unlocked Level n");
        Assert.Equal(2, PlayerPrefs.GetInt("levels_unlocked"));
        // The two misses came at x3.
        Assert.Equal("Multiplier: x1", manager.multi_text.text);
        Assert.Equal(4, manager.health);
        Assert.Equal(1.13f, manager.speed_multi, 0.001f);
    }

    [Fact]
    public void exactly_95_percent_ranks_a_and_exactly_60_f()
    {
        foreach (var (hits, rank) in new[] { (19, "A"), (12, "F") })
        {
            run(finish(hits));
            Assert.Equal(rank, Game_Manager.instance.rank_text.text);
        }

        IEnumerable<string> finish(int hits)
        {
            yield return "play_game";
            var manager = Game_Manager.instance;
            // An inactive scroller hides its notes from FindObjectsOfType, physics and Update, so
            // no note can reach an activator.
            manager.beat_scroller.gameObject.SetActive(false);
            // 19 of 20 is exactly 95% and 12 of 20 exactly 60%.
            manager.total_notes = 20;
            manager.normal_hits = hits;
            while (!manager.results_screen.activeSelf)
            {
                // Space is down only in its first frame; the loop waits out the music, which build
                // makes (16 + 3) × 60 / 120 = 9.5 s long.
                yield return "Space";
            }
        }
    }
}
