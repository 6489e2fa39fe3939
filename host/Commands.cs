// The host's typed commands: each one is delivered as the device would deliver it, then frames
// run until nothing asked for is pending, and the screen is printed as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Start loads the first scene once; after that, Execute handles each typed line, and the only
    /// state kept from one command to the next is fixTime.
    /// </summary>
    public static class Commands
    {
        /// <summary>
        /// Appended to every message about an unknown or unreadable command, so the command forms
        /// are shown again.
        /// </summary>
        public const string Help = "click NAME | type NAME TEXT | key escape | tap X Y | touch X Y | flick X1 Y1 X2 Y2 | "
            + "pinch X Y FROM TO | press NAME | release NAME | gps LAT LON | wait SECONDS | show | quit";

        /// <summary>
        /// Starts at the current Unix time in seconds, and each gps command adds one before
        /// sending, so fixes sent within the same real second still carry rising timestamps: a
        /// start of 1000 gives 1001, then 1002.
        /// </summary>
        static double fixTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        /// <summary>Registers the layouts and loads the first scene, as the player does at launch.</summary>
        public static void Start()
        {
            // Layouts are registered before the first scene is loaded, and frames then run until
            // idle so that the first Screen shows that scene settled.
            Layouts.Register();
            Engine.LoadNow("SplashScene");
            Engine.RunUntilIdle();
        }

        public static string Execute(string line)
        {
            // Splitting drops repeated spaces, so "click  Play" gives ["click", "Play"]. A blank
            // line gives no parts: p[0] in Deliver then throws IndexOutOfRangeException, the line
            // is answered as unreadable, and no frames run.
            var parts = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string message = null;
            try
            {
                // The whole trimmed line goes along too, because names and typed text may hold
                // spaces that only the line keeps.
                message = Deliver(parts, line.Trim());
            }
            catch (Exception ex) when (ex is FormatException || ex is IndexOutOfRangeException)
            {
                // A missing argument (p[1] past the end) or a number that float.Parse cannot read
                // lands here; frames still run below, as for any other command.
                message = "Could not read that command. " + Help;
            }
            catch (Exception ex)
            {
                // As the engine's event system does: a script's error is logged and the game goes on.
                Debug.LogException(ex);
            }
            // Only "show" leaves the frames alone, so the screen is printed as it stands. The test
            // is case-sensitive, so "SHOW" still runs frames, and failed or unknown commands run
            // frames too.
            if (parts.Length > 0 && parts[0] != "show") Engine.RunUntilIdle();
            // A null message adds nothing, so a successful command is answered with the screen
            // alone.
            return (message != null ? message + "\n" : "") + Screen();
        }

        /// <summary>
        /// The invariant culture makes "0.5" read the same whatever the machine's locale; text it
        /// cannot read throws FormatException, which Execute catches.
        /// </summary>
        static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        static string Deliver(string[] p, string line)
        {
            // The command word is lowered only for this switch.
            switch (p[0].ToLowerInvariant())
            {
                case "click":
                    // The label is the rest of the line after the command word, so "click Play
                    // Now" looks for "Play Now"; p[1] alone would stop at the first space.
                    var label = line.Substring(p[0].Length).Trim();
                    var button = Find<Button>(label);
                    if (button == null) return "No button named " + label + " on the screen.";
                    // A button that is found but not interactable is reported and not pressed.
                    if (!button.interactable) return label + " is not interactable now.";
                    button.Press();
                    return null;
                case "type":
                    var field = Find<InputField>(p[1]);
                    if (field == null) return "No input field named " + p[1] + " on the screen.";
                    // The search for the field name starts at the first space so that the command
                    // word cannot match it. For "type Name Ann Lee", the name is found at 5, at is
                    // 9, and "Ann Lee" is typed with its inner space kept.
                    int at = line.IndexOf(p[1], line.IndexOf(' ')) + p[1].Length;
                    field.Type(line.Substring(at).TrimStart());
                    return null;
                case "key":
                    if (p[1].ToLowerInvariant() != "escape") return "Only 'key escape' is known.";
                    Input.Feed(null, null, KeyCode.Escape);
                    return null;
                case "tap":
                    // Unlike touch, tap sends no touch array, only a position, in a single Feed.
                    Input.Feed(null, new Vector3(F(p[1]), F(p[2])));
                    return null;
                case "touch":
                    // Two Feed calls, Began and then Ended, at the same point with zero delta, so
                    // the touch spans two deliveries under the same fingerId.
                    Input.Feed(new[] { Finger(0, F(p[1]), F(p[2]), TouchPhase.Began) });
                    Input.Feed(new[] { Finger(0, F(p[1]), F(p[2]), TouchPhase.Ended) });
                    return null;
                case "flick":
                    Flick(F(p[1]), F(p[2]), F(p[3]), F(p[4]));
                    return null;
                case "pinch":
                    Pinch(F(p[1]), F(p[2]), F(p[3]), F(p[4]));
                    return null;
                case "press":
                case "release":
                    return Pointer(line.Substring(p[0].Length).Trim(), p[0] == "press");
                case "gps":
                    // Pre-increment: the first fix after launch is one second past fixTime's
                    // starting value.
                    Input.SetLocation(F(p[1]), F(p[2]), ++fixTime);
                    return null;
                case "wait":
                    // The seconds are read as a float; after Run, Execute still runs frames until
                    // idle.
                    Engine.Run(F(p[1]));
                    return null;
                case "show":
                    // There is nothing to deliver, and Execute also skips running frames for this
                    // command.
                    return null;
                default:
                    return "Unknown command. " + Help;
            }
        }

        /// <summary>
        /// delta defaults to zero, as for a touch that has not moved.
        /// </summary>
        static Touch Finger(int id, float x, float y, TouchPhase phase, Vector2 delta = default)
            => new Touch { fingerId = id, position = new Vector2(x, y), phase = phase, deltaPosition = delta };

        /// <summary>One finger moved quickly from one point to another and lifted, over five frames.</summary>
        static void Flick(float x1, float y1, float x2, float y2)
        {
            // One Began feed plus steps more gives the five frames: flick 0 0 100 0 makes step
            // (25, 0) and feeds x 0 Began, 25, 50 and 75 Moved, and 100 Ended.
            const int steps = 4;
            Input.Feed(new[] { Finger(0, x1, y1, TouchPhase.Began) });
            // Every move has the same length, so step also serves as each feed's deltaPosition.
            var step = new Vector2((x2 - x1) / steps, (y2 - y1) / steps);
            for (int i = 1; i <= steps; i++)
                Input.Feed(new[] { Finger(0, x1 + step.x * i, y1 + step.y * i, i == steps ? TouchPhase.Ended : TouchPhase.Moved, step) });
        }

        /// <summary>Two fingers around a point, their spread going from one distance to another.</summary>
        static void Pinch(float x, float y, float from, float to)
        {
            // i runs from 0 to steps, so there are seven feeds: Began, five Moved, then Ended.
            const int steps = 6;
            for (int i = 0; i <= steps; i++)
            {
                // half is half the spread at step i and last is the half at step i-1 (step 0 when
                // i is 0, so the Began feed has zero delta). Because from and to are floats, i /
                // steps does not truncate. For pinch 100 100 40 80, i=1 gives half 23.33 and last
                // 20, with fingers at 76.67 and 123.33 and deltas of -3.33 and +3.33.
                float half = (from + (to - from) * i / steps) / 2, last = (from + (to - from) * Math.Max(0, i - 1) / steps) / 2;
                var phase = i == 0 ? TouchPhase.Began : i == steps ? TouchPhase.Ended : TouchPhase.Moved;
                Input.Feed(new[]
                {
                    Finger(0, x - half, y, phase, new Vector2(last - half, 0)),
                    Finger(1, x + half, y, phase, new Vector2(half - last, 0)),
                });
            }
        }

        /// <summary>
        /// Calls the pointer handlers directly on the named object instead of through a raycast. A
        /// press sends enter then down; a release sends up, exit and click; each component gets its
        /// calls in that order before the next component.
        /// </summary>
        static string Pointer(string name, bool press)
        {
            var go = FindObject(name);
            if (go == null) return "Nothing named " + name + " on the screen.";
            // Fresh event data is made for each call, with the object as both the pressed and the
            // entered one, so a release does not depend on an earlier press.
            var data = new PointerEventData(EventSystem.current) { pointerPress = go, pointerEnter = go };
            // Only components on the object itself are called, not those on its children or
            // parents.
            foreach (var c in go.GetComponents<MonoBehaviour>())
            {
                if (press && c is IPointerEnterHandler enter) enter.OnPointerEnter(data);
                if (press && c is IPointerDownHandler down) down.OnPointerDown(data);
                if (!press && c is IPointerUpHandler up) up.OnPointerUp(data);
                if (!press && c is IPointerExitHandler exit) exit.OnPointerExit(data);
                if (!press && c is IPointerClickHandler click) click.OnPointerClick(data);
            }
            return null;
        }

        /// <summary>The object with pointer handlers named NAME, or else the one whose label shows NAME.</summary>
        static GameObject FindObject(string name)
            => Find<MonoBehaviour>(name, c => c is IEventSystemHandler)?.gameObject;

        /// <summary>The active control named NAME, or else the one whose label or picture shows NAME.</summary>
        static T Find<T>(string name, Func<T, bool> kind = null) where T : Behaviour
        {
            // The topmost scene's first, as the top screen covers those beneath it.
            var all = UnityEngine.Object.FindObjectsOfType<T>().Where(c => c.isActiveAndEnabled && (kind == null || kind(c)))
                .OrderByDescending(c => SceneIndex(c.gameObject.scene)).ToArray();
            // Three passes run over the same ordered array: exact object name, then a label (an
            // active Text on the object or below it), then a Selectable's sprite name. An earlier
            // pass wins whatever the scene, so an object named "Play" in a lower scene beats a
            // label "Play" in the top scene; within a pass, the topmost scene comes first.
            return all.FirstOrDefault(c => c.name == name) ?? all.FirstOrDefault(c => c.GetComponentsInChildren<Text>().Any(t => t.text == name))
                ?? all.FirstOrDefault(c => c is Selectable s && s.image != null && s.image.sprite != null && s.image.sprite.name == name);
        }

        /// <summary>
        /// Gives the scene's position among the loaded scenes, or -1 when it is not among them;
        /// later-loaded scenes get higher numbers and so sort first in Find.
        /// </summary>
        static int SceneIndex(UnityEngine.SceneManagement.Scene scene)
            => Enumerable.Range(0, UnityEngine.SceneManagement.SceneManager.sceneCount).LastOrDefault(i => UnityEngine.SceneManagement.SceneManager.GetSceneAt(i).Equals(scene), -1);

        /// <summary>
        /// Depth-first: the object itself, then each child's subtree in sibling order.
        /// </summary>
        static IEnumerable<Transform> InOrder(Transform t) => new[] { t }.Concat(t.Cast<Transform>().SelectMany(InOrder));

        /// <summary>The screen as text: the loaded scenes, the active texts, input fields and buttons, and what the camera sees.</summary>
        public static string Screen()
        {
            var sb = new StringBuilder();
            // A scene without a layout is still listed, marked as empty.
            var scenes = Enumerable.Range(0, UnityEngine.SceneManagement.SceneManager.sceneCount).Select(i => UnityEngine.SceneManagement.SceneManager.GetSceneAt(i).name)
                .Select(name => Engine.HasLayout(name) ? name : name + " (no layout here: empty)");
            sb.AppendLine("[scenes: " + string.Join(", ", scenes) + "]");
            // In the order of the hierarchy (each object before its children, by sibling order), as lists are laid out.
            var live = UnityEngine.Object.FindObjectsOfType<Transform>();
            // Walking from the roots gives hierarchy order. Intersect then keeps only the
            // transforms that FindObjectsOfType returned (active objects) and keeps the walk's
            // order.
            foreach (var t in live.Where(t => t.parent == null).SelectMany(InOrder).Intersect(live))
            {
                var go = t.gameObject;
                // Empty texts are skipped, and line breaks become " / " so that each text stays on
                // one output line. One object can still print several lines, for example a Text
                // and a Button.
                if (go.GetComponent<Text>() is Text text && text.isActiveAndEnabled && text.text.Length > 0)
                    sb.AppendLine("  " + go.name + ": " + text.text.Replace("\n", " / "));
                if (go.GetComponent<InputField>() is InputField input && input.isActiveAndEnabled)
                    sb.AppendLine("  [" + go.name + ": " + input.text + "]");
                // Buttons are shown in parentheses with their sprite's name, if any, and " off"
                // when not interactable.
                if (go.GetComponent<Button>() is Button b && b.isActiveAndEnabled)
                    sb.AppendLine("  (" + go.name + ")" + (b.image != null && b.image.sprite != null && !string.IsNullOrEmpty(b.image.sprite.name) ? " " + b.image.sprite.name : "") + (b.interactable ? "" : " off"));
                if (go.tag == "Coin" || go.tag == "Box" || go.tag == "Character")
                {
                    var cam = Camera.main;
                    var at = cam != null ? cam.WorldToScreenPoint(go.transform.position) : default;
                    // z is the depth in front of the camera, and only z > 0 counts as in view. A
                    // point beside the screen edges but in front of the camera still gets
                    // coordinates, which may lie outside the screen.
                    sb.AppendLine("  " + go.tag + " " + go.name + (cam != null && at.z > 0 ? " at " + Mathf.RoundToInt(at.x) + " " + Mathf.RoundToInt(at.y) : " not in view"));
                }
            }
            // Drops the final line break.
            return sb.ToString().TrimEnd();
        }
    }
}
