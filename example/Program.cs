/*
 * Drives the game from standard input. Main points ApiList at an optional server address,
 * registers the code-built scenes, loads the menu, then loops over input lines until the input
 * ends. Each nonblank line is echoed, handed to Run, and followed by Engine.Step(0), even when Run
 * throws, because the exception is only printed. Run splits the line into a command word and the
 * rest, then either dispatches to Show or TouchCard or sets the newest matching slider or input
 * field directly. Show, Newest and the command lookups all rely on ActiveObjects' depth-first walk
 * of active objects.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays the game from typed commands, one a line, standing in for the screen and the touches.
/// Each command is echoed, then run, then one frame runs. An optional first argument is the
/// server's base address (ApiList.BaseUrl).
/// </summary>
public static class Program
{
    /// <summary>
    /// Printed whenever the command word is unknown or its argument fails the case's guard, so "tap
    /// x" or a bare "click" gets this line.
    /// </summary>
    private const string Usage = "commands: show | click NAME | tap N | swipe N | slide VALUE | type NAME TEXT | wait SECONDS | # comment";

    public static void Main(string[] args)
    {
        if (args.Length > 0)
        {
            ApiList.BaseUrl = args[0].EndsWith("/") ? args[0] : args[0] + "/";
        }

        // Scenes must be registered before the first LoadScene, which looks the menu up by name.
        Scenes.Register();
        SceneManager.LoadScene("menu");
        Engine.Step(0);

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Surrounding spaces are dropped before the blank check, so Run always receives a
            // trimmed, nonempty line and parts[0] below always exists.
            line = line.Trim();
            if (line.Length == 0)
            {
                continue;
            }

            Console.WriteLine("> " + line);
            try
            {
                Run(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception: " + e);
            }
            // Runs after every command, including ones that printed usage or threw.
            Engine.Step(0);
        }
    }

    private static void Run(string line)
    {
        if (line.StartsWith("#"))
        {
            return;
        }

        // With a count of 3, the third part keeps the rest of the line with its spaces: "type
        // nameCustom Jo Smith" gives "type", "nameCustom" and "Jo Smith".
        string[] parts = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        // Everything after the command word, so "click Play" gives "Play" and "tap 2" gives "2"
        // for the parses below.
        string rest = line.Substring(parts[0].Length).Trim();
        int number;
        float value;
        // Both parses run up front so the case guards can test them. The float parse uses the
        // invariant culture, so "0.5" reads the same under every locale.
        bool isNumber = int.TryParse(rest, out number);
        bool isValue = float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        switch (parts[0])
        {
            case "show":
                Show();
                return;
            case "click" when rest.Length > 0:
                if (!Engine.Click(rest))
                {
                    Console.WriteLine("no such button");
                }
                return;
            case "tap" when isNumber:
            case "swipe" when isNumber:
                // Tap and swipe differ only in the flag, which is taken from the command word.
                TouchCard(number, parts[0] == "swipe");
                return;
            case "slide" when isValue:
                // No name is taken: the last active slider in walk order is the one that gets set.
                Slider slider = Newest<Slider>(c => true);
                if (slider == null)
                {
                    Console.WriteLine("no slider is open");
                }
                else
                {
                    slider.value = value;
                }
                return;
            case "type" when parts.Length > 1:
                string text = parts.Length > 2 ? parts[2] : string.Empty;
                InputField input = Newest<InputField>(f => f.name == parts[1]);
                if (input == null)
                {
                    Console.WriteLine("no such input field");
                }
                else
                {
                    input.text = text;
                    // Setting text does not raise onEndEdit, so it is invoked by hand to run the
                    // checks wired to the field.
                    input.onEndEdit.Invoke(text);
                }
                return;
            case "wait" when isValue:
                // The seconds go to Engine.Step, and Main's own Step(0) still follows.
                Engine.Step(value);
                return;
        }

        Console.WriteLine(Usage);
    }

    /// <summary>
    /// Every active object in order: its text, its image's sprite, then the buttons that
    /// Engine.Click could reach now.
    /// </summary>
    private static void Show()
    {
        // Buttons are kept by name because Engine.Click takes a name, so a name shared by several
        // buttons is listed once.
        List<string> buttons = new List<string>();
        foreach (GameObject go in ActiveObjects())
        {
            Text text = go.GetComponent<Text>();
            if (text != null && text.enabled && !string.IsNullOrEmpty(text.text))
            {
                // Multi-line text is joined with " / " so each object stays on one output line,
                // and empty lines are skipped.
                Console.WriteLine(go.name + ": " + string.Join(" / ", text.text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)));
            }
            Image image = go.GetComponent<Image>();
            if (image != null && image.enabled && image.sprite != null)
            {
                // A sprite with an empty name still shows, as "(image)".
                Console.WriteLine(go.name + ": " + (string.IsNullOrEmpty(image.sprite.name) ? "(image)" : image.sprite.name));
            }
            Button button = go.GetComponent<Button>();
            if (button != null && button.enabled && button.interactable && !buttons.Contains(go.name))
            {
                buttons.Add(go.name);
            }
        }
        Console.WriteLine("buttons: " + string.Join(", ", buttons));
    }

    /// <summary>The active objects of the scene (and those kept across scenes), parents first, in order.</summary>
    private static List<GameObject> ActiveObjects()
    {
        List<GameObject> found = new List<GameObject>();
        // Roots go onto the stack reversed so the first root pops first.
        Stack<Transform> stack = new Stack<Transform>(SceneManager.GetActiveScene().GetRootGameObjects().Reverse().Select(g => g.transform));
        while (stack.Count > 0)
        {
            Transform transform = stack.Pop();
            // An inactive object is skipped together with everything under it, since its children
            // are never pushed.
            if (transform.gameObject.activeSelf)
            {
                found.Add(transform.gameObject);
                // Children are pushed last to first, so child 0 is visited next, giving
                // parent-first hierarchy order.
                for (int i = transform.childCount - 1; i >= 0; i--)
                {
                    stack.Push(transform.GetChild(i));
                }
            }
        }
        return found;
    }

    /// <summary>The newest (last in order) active component of this type that matches.</summary>
    private static T Newest<T>(Func<T, bool> match) where T : Component
    {
        // Objects without a T give null and are filtered out. When nothing matches, the result is
        // null, which callers report.
        return ActiveObjects().Select(g => g.GetComponent<T>()).LastOrDefault(c => c != null && match(c));
    }

    /// <summary>
    /// tap: clicks the local player's card slot n. swipe: presses it, moves the pointer 60 px up,
    /// runs a frame and lets go.
    /// </summary>
    private static void TouchCard(int n, bool swipe)
    {
        // Instance is null outside a game scene, for example in the menu.
        if (GameController.Instance == null)
        {
            Console.WriteLine("no game is being played");
            return;
        }
        // Seat 0 is the local player, so n indexes that seat's list of card slots.
        List<CardVisibility> hand = GameController.Instance.players[0].hand.hand;
        // An index outside the hand, such as -1, or 6 with six slots, yields no slot and the
        // "can't be" message.
        CardVisibility slot = n >= 0 && n < hand.Count ? hand[n] : null;
        Button button = slot == null ? null : slot.GetComponent<Button>();
        if (slot == null || !slot.gameObject.activeInHierarchy || !button.enabled || !button.interactable)
        {
            Console.WriteLine("card " + n + " can't be " + (swipe ? "swiped" : "tapped") + " now");
        }
        else if (!swipe)
        {
            // Invokes the slot's click listeners, as a tap on the button would.
            button.onClick.Invoke();
        }
        else
        {
            slot.OnMouseDown();
            // A frame runs between press and release, so the release happens with the pointer 60
            // px above where the press was.
            Input.mousePosition = Input.mousePosition + Vector3.up * 60;
            Engine.Step(0);
            slot.OnMouseUp();
        }
    }
}
