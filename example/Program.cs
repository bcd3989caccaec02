// The start: a game on the stand-in Android player. It does the engine's part (two frames after
// each line, the pause) and the game's (a handler on each event list, one SDK call per command).
using System;
using Alvezo.Advertisements;
using UnityEngine;
using SDK = com.alvezo.SDK.Alvezo;

// Printed by the default case: for a blank line, an unknown word, or a known word whose arguments
// don't fit its guard, such as "follow yes" or "window 1 2".
const string commands = "commands: init, playable, follow true|false, play, window [top left scale], splash, tap, skip, finish, fill true|false, pause, resume";

Application.platform = RuntimePlatform.Android;
Advertisement.onDebugLogEvents.Add(message => Console.WriteLine("log: " + message));
Advertisement.onHasPreloadADEvents.Add(hasAD => Console.WriteLine("has preloaded ad: " + hasAD));
Advertisement.onVideoADWillShowEvents.Add(adID => Console.WriteLine($"video ad {adID} will show"));
Advertisement.onVideoADDidShowEvents.Add(adID => Console.WriteLine($"video ad {adID} did show"));
Advertisement.onVideoADActionEvents.Add(() => Console.WriteLine("video ad tapped"));
Advertisement.onVideoADCloseEvents.Add((adID, playFinished, isClick) => Console.WriteLine($"video ad {adID} closed: playFinished {playFinished}, isClick {isClick}"));
Advertisement.onVideoADShowFailEvents.Add(error => Console.WriteLine("video ad failed: " + error.toString()));
Advertisement.onSplashADDidShowEvents.Add(adID => Console.WriteLine($"splash ad {adID} did show"));
Advertisement.onSplashADActionEvents.Add(() => Console.WriteLine("splash ad tapped"));
Advertisement.onSplashADSkipEvents.Add(adID => Console.WriteLine($"splash ad {adID} skipped"));
Advertisement.onSplashADClosedEvents.Add((adID, playFinished, isClick, isSkip) => Console.WriteLine($"splash ad {adID} closed: playFinished {playFinished}, isClick {isClick}, isSkip {isSkip}"));
Advertisement.onSplashADShowFailEvents.Add(error => Console.WriteLine("splash ad failed: " + error.toString()));

string line;
// ReadLine gives null at the end of input, and that ends the session.
while ((line = Console.ReadLine()) != null)
{
    // Empty entries are dropped, so extra spaces don't count as words. A blank line gives no
    // words, so the switch gets "" and falls to the usage text.
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    try
    {
        switch (words.Length == 0 ? "" : words[0])
        {
            case "init": Advertisement.Init(); break;
            case "playable": Console.WriteLine("ad is playable: " + Advertisement.GetAdIsPlayable()); break;
            // bool.TryParse ignores case, so "follow True" works too. A missing or unparsable
            // value falls through to the usage text.
            case "follow" when words.Length == 2 && bool.TryParse(words[1], out bool follow): Advertisement.SetEnableFollowAppOrientation(follow); break;
            case "play": Advertisement.PlayAD(); break;
            case "window" when words.Length == 1: Advertisement.PlayUnFullScreenAD(); break;
            // Exactly three numbers, parsed with the current culture's decimal separator. Any
            // other count of arguments prints the usage text.
            case "window" when words.Length == 4 && float.TryParse(words[1], out float top) && float.TryParse(words[2], out float left) && float.TryParse(words[3], out float scale):
                Advertisement.PlayUnFullScreenAD(top, left, scale); break;
            case "splash": Advertisement.PlaySplashAD(); break;
            case "tap": SDK.sharedInstance().tap(); break;
            case "skip": SDK.sharedInstance().skip(); break;
            case "finish": SDK.sharedInstance().finish(); break;
            case "fill" when words.Length == 2 && bool.TryParse(words[1], out bool fill): SDK.fill = fill; break;
            case "pause": Player.Pause(true); break;
            case "resume": Player.Pause(false); break;
            default: Console.WriteLine(commands); break;
        }
        // Two frames run after each command, because the tests expect a played video's events to
        // appear only after the second frame.
        Player.Frame();
        Player.Frame();
    }
    catch (Exception e)
    {
        // As the engine does, the exception is logged and the game goes on.
        Console.WriteLine(e.GetType().Name + ": " + e.Message);
    }
}
