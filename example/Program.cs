/*
 * Runs the shooting range from console input. It builds the range, prints the ChangeBulletUI and
 * RecoilSet payloads, and turns each typed line into a weapon call, an aim event or a camera turn.
 * One fixed 1/60 s frame follows every line, so bullets, pools and delayed calls move on only
 * between lines or during "wait".
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

// The start does the engine's part: it builds the shooting range, prints what the HUD and the camera
// receive, and runs one frame after each typed command.
const float frame = 1 / 60f;
ShootingRange range = ShootingRange.Build();
EventManager.Subscribe("ChangeBulletUI", p => Console.WriteLine($"ammo {p[0]}/{p[1]}"));
EventManager.Subscribe("RecoilSet", p => Console.WriteLine($"recoil kick {p[0]}, snappiness {p[1]}, return speed {p[2]}"));
// This first frame runs every Start before any command, so the weapons' opening ammo lines print
// at launch.
Engine.Frame(frame);

GenericWeapon held = range.Weapons["pistol"];
string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    // A blank line gives null here, which matches no case and ends in default.
    switch (words.FirstOrDefault())
    {
        // An unknown weapon name falls to default and leaves the held weapon unchanged.
        case "use" when words.Length == 2 && range.Weapons.ContainsKey(words[1]):
            held = range.Weapons[words[1]];
            break;
        case "fire":
            held.Shoot(range.Camera);
            if (held is Rifle)
                Console.WriteLine($"tracer end {range.Tracer.GetPosition(1)}");
            break;
        case "reload":
            held.Reload();
            break;
        case "aim":
            EventManager.Trigger("OnADSEnabled");
            break;
        case "hip":
            EventManager.Trigger("OnADSDisabled");
            break;
        // Numbers gives null unless exactly three numbers follow. Example: "look 0 1.6 3" from the
        // camera at (0, 1.6, 0) gives forward (0, 0, 1).
        case "look" when Numbers(words, 3) is float[] point:
            range.Camera.forward = (new Vector3(point[0], point[1], point[2]) - range.Camera.position).normalized;
            break;
        case "wait" when Numbers(words, 1) is float[] seconds:
            // Frames run until the summed time reaches the given seconds, about 30 for "wait 0.5",
            // and the loop's own frame follows.
            for (float time = 0; time < seconds[0]; time += frame)
                Engine.Frame(frame);
            break;
        default:
            Console.WriteLine($"unknown command or bad number: {line}");
            break;
    }
    Engine.Frame(frame);
}

// Words after the command parse with the invariant culture, so "1.5" reads alike in every locale.
// A word that fails becomes NaN, and any NaN or a count other than count gives null; "wait x"
// gives [NaN] and so null.
static float[] Numbers(string[] words, int count)
{
    float[] numbers = words.Skip(1).Select(word => float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out float number) ? number : float.NaN).ToArray();
    return numbers.Length == count && !numbers.Any(float.IsNaN) ? numbers : null;
}
