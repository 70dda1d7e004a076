// The start: loads the scene, runs frames at 60 a second and plays typed commands, one a line:
// click PATH (a button under "UI Root/"), tap, back, wait SECONDS. After each it prints what the
// screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// One frame is stepped before the first print, so StageManager's Start, which opens the lobby,
    /// has had its frame before the screen is shown.
    /// </summary>
    public static void Main()
    {
        Scene.Load();
        Engine.Step(Scene.Frame);
        Console.WriteLine(Screen());

        string line;
        while (null != (line = Console.ReadLine()))
        {
            // The limit of 2 keeps everything after the first space as one argument, so "click
            // Results/popup/Play" gives ["click", "Results/popup/Play"].
            string[] words = line.Trim().Split(' ', 2);
            switch (words[0])
            {
                case "click":
                    if (!Scene.Click(words[1]))
                    {
                        Console.WriteLine("no button shown at " + words[1]);
                    }
                    break;
                case "tap":
                    Scene.Tap();
                    break;
                case "back":
                    Scene.Back();
                    break;
                case "wait":
                    // The invariant culture makes "1.5" parse as one and a half seconds whatever
                    // the machine's locale.
                    Scene.Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                default:
                    Console.WriteLine("commands: click PATH, tap, back, wait SECONDS");
                    // An unknown command prints the usage and skips the echo and the screen print
                    // below.
                    continue;
            }
            Console.WriteLine("> " + line.Trim());
            Console.WriteLine(Screen());
        }
    }

    /// <summary>
    /// Builds one line: status, the ball's height, the top labels, then everything open, in the
    /// fixed order of the calls below.
    /// </summary>
    private static string Screen()
    {
        List<string> open = new List<string>();
        Shown(open, "UI Root/BottomPanel", "lobby");
        Shown(open, "Uieffect/tutorial", "tutorial");
        // This sprite and the count label count as shown by their component's enabled flag, not by
        // their object being active.
        if (Scene.Get<UISprite>("UI Root/CenterPanel/Good").enabled)
        {
            open.Add(Scene.Get<UISprite>("UI Root/CenterPanel/Good").spriteName);
        }
        Shown(open, "UI Root/ContinuePanel/Popup", "continue");
        if (Scene.Get<UILabel>("UI Root/ContinuePanel/CountLabel").enabled)
        {
            open.Add("count " + Text("UI Root/ContinuePanel/CountLabel"));
        }
        // The labels in this text are read even while the result popup is hidden; the text is
        // listed only when it is shown.
        Shown(open, "UI Root/Results/popup", string.Format("result (score {0}, best {1}{2}, coins {3}, x2 {4}, wallet {5})",
            Text("UI Root/Results/popup/ScoreValue"), Text("UI Root/Results/popup/Best/Value"),
            Scene.Get<UISprite>("UI Root/Results/popup/Best/New").enabled ? " New" : "", Text("UI Root/Results/popup/myGold"),
            Text("UI Root/Results/popup/myGold/X2/CoinIcon/Label"), Text("UI Root/Results/popup/myWallet")));
        Shown(open, "UI Root/CapsulePanel/PaperParticle", "confetti");
        Shown(open, "UI Root/Pause/popup", string.Format("pause ({0}, {1})",
            Scene.Get<UISprite>("UI Root/Pause/popup/music").spriteName, Scene.Get<UISprite>("UI Root/Pause/popup/sound").spriteName));
        Shown(open, "UI Root/Review/popup", "review");
        Shown(open, "UI Root/AdsPopup/popup", "ads");
        Shown(open, "UI Root/Character/popup", "character");

        StageManager stage = SingletonMonoBehaviour<StageManager>.Instance;
        // The height keeps one decimal with a point, so a y of 12.345 prints as 12.3.
        return string.Format(CultureInfo.InvariantCulture, "{0} | height {1:0.0} | {2} | {3} | coins {4} | {5}",
            stage._gameStatus, stage._player._transform.position.y, Text("UI Root/TopPanel/Distance"),
            Text("UI Root/TopPanel/BestDistance"), Text("UI Root/TopPanel/Gold"), string.Join(", ", open));
    }

    /// <summary>
    /// activeInHierarchy is false when the object or any parent is inactive, so a popup's child
    /// counts as hidden while the popup is.
    /// </summary>
    private static void Shown(List<string> open, string path, string what)
    {
        if (Scene.Get(path).activeInHierarchy)
        {
            open.Add(what);
        }
    }

    private static string Text(string path)
    {
        return Scene.Get<UILabel>(path).text;
    }
}
