// The console example: builds the level, then plays it from typed commands, one a line, printing what a player would see.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Play is public so the tests drive the level with the same commands the console takes.
/// </summary>
public static class Program
{
    /// <summary>
    /// Main sets this once, and only Print reads it, so Play works without it.
    /// </summary>
    static Level level;

    public static void Main()
    {
        level = new Level();
        // One frame runs first, so each script's Start has run before the first printout.
        PlayerLoop.RunFrame();
        Print();
        // The loop reads until the end of input, where ReadLine gives null.
        for (string line; (line = Console.ReadLine()) != null;)
        {
            try
            {
                // Only FormatException is caught. Each bad command throws before running any
                // frame, so the state stays as it was. Other exceptions end the program.
                Play(line);
                Print();
            }
            catch (FormatException error)
            {
                Console.WriteLine("error: " + error.Message);
            }
        }
    }

    /// <summary>Runs typed commands: hold KEY, release KEY, press KEY, click [NAME], look DX DY, wait SECONDS.</summary>
    public static void Play(params string[] commands)
    {
        foreach (var command in commands)
        {
            // An empty or all-space line gives no words, so FirstOrDefault yields null and the
            // switch falls to the default case.
            var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var argument = words.Length > 1 ? words[1] : null;
            switch (words.FirstOrDefault())
            {
                case "hold":
                    // Each hold or release runs one frame, so GetKeyDown or GetKeyUp is true for
                    // exactly that frame before EndFrame copies the held set.
                    Input.SetKey(Key(argument), true);
                    PlayerLoop.RunFrame();
                    break;
                case "release":
                    Input.SetKey(Key(argument), false);
                    PlayerLoop.RunFrame();
                    break;
                case "press":
                    // This takes two frames: the key is down in the first and up in the second.
                    Play("hold " + argument, "release " + argument);
                    break;
                case "click":
                    // A bare click presses with nothing under the mouse. A name is looked up
                    // before any frame runs, and the object stays under the mouse through the
                    // release frame so OnMouseUpAsButton can fire.
                    Input.objectUnderMouse = argument == null ? null : GameObject.Find(argument) ?? throw new FormatException("no object named " + argument);
                    Input.SetMouseButton(true);
                    PlayerLoop.RunFrame();
                    Input.SetMouseButton(false);
                    PlayerLoop.RunFrame();
                    Input.objectUnderMouse = null;
                    break;
                case "look":
                    // The movement lasts one frame, because EndFrame sets mouseDelta back to zero.
                    // Both numbers are required.
                    Input.mouseDelta = new Vector2(Number(words, 1), Number(words, 2));
                    PlayerLoop.RunFrame();
                    break;
                case "wait":
                    // Frames last 0.02 seconds, so wait 0.5 runs 25 of them.
                    PlayerLoop.Run(Number(words, 1));
                    break;
                default:
                    throw new FormatException("not a command: " + command);
            }
        }
    }

    /// <summary>
    /// TryParse also accepts numeric text such as 99, and IsDefined rejects numbers that match no
    /// KeyCode member. A missing argument fails the parse.
    /// </summary>
    static KeyCode Key(string name) =>
        Enum.TryParse(name, out KeyCode key) && Enum.IsDefined(key) ? key : throw new FormatException("no key named " + name);

    /// <summary>
    /// The invariant culture makes a decimal point read the same under every system locale.
    /// </summary>
    static float Number(string[] words, int index) =>
        index < words.Length && float.TryParse(words[index], NumberStyles.Float, CultureInfo.InvariantCulture, out var number) ? number : throw new FormatException("a number is missing");

    static void Print()
    {
        var body = level.player.transform;
        // The item counts as held when the camera's item is the item's own transform, compared by
        // reference.
        var inHand = ReferenceEquals(level.camera.item, level.item.transform);
        // The third format section prints a pitch that rounds to zero, such as -0.001, as 0 rather
        // than -0.
        Console.WriteLine($"player {body.position} rotX {level.player.rotX:0.##} pitch {level.CameraPitch:0.##;-0.##;0} canMove {level.globals.canPlayerMove}");
        Console.WriteLine($"item {level.item.transform.position} inHand {inHand} | shelf z {level.shelf.transform.position.z:0.00} | inCupboard {level.cupboard.playerInCupboard}");
        Console.WriteLine($"switches {string.Join(" ", level.globals.switches.Select(on => on ? "on" : "off"))} lightOn {level.globals.isLightOn} | fear {level.globals.fear:0.000} bar {level.fearBar.fillAmount:0.000}");
        Console.WriteLine($"flashlight {level.player.flashLight.intensity:0.00} aberration {level.aberration.intensity.value:0.00} occlusion {level.occlusion.intensity.value:0.00} | widget '{level.widget.text}'");
        Console.WriteLine($"monster {level.monster.transform.position} speed {level.agent.speed} destination {level.agent.destination}");
    }
}
