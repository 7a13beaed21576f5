/*
 * Drives the engine from typed commands. The constructor resets the engine, registers the menu and
 * board scenes and loads the menu. Execute splits a line into a command word and arguments and
 * dispatches to Press, Hover, Tap, Drag, DoubleClick, Scroll, Touch or Key. Each of these feeds
 * Input, toggles Engine.PointerOverUI and runs frames, then Screen renders the visible texts,
 * buttons, overlays and board state as text. Two fields carry state between commands: the hovered
 * button and whether fingers are still held. FindButton and Screen both number buttons from
 * Buttons(), so the numbers printed on screen are the numbers that press accepts.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using CatchThePhantom.Core.Game;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Does the engine's part for the game: registers the two scenes, runs the frame loop, turns
    /// typed commands into the input that the engine would deliver, and prints the screen.
    /// </summary>
    public class Host
    {
        /// <summary>Frames run after each input, so that animations of half a second end.</summary>
        public const int SettleFrames = 10;

        /// <summary>Where world drags and clicks start: a screen point off the map.</summary>
        public static readonly Vector2 Corner = new Vector2(30, 30);

        /// <summary>
        /// The button that last received pointer-enter. The next Hover sends pointer-exit to it
        /// first.
        /// </summary>
        private Button _hovered;
        /// <summary>
        /// True while fingers are held. Any later command other than touch lifts them first.
        /// </summary>
        private bool _touching;

        public Host()
        {
            // The engine is reset before the scenes are registered, and the menu scene 0 is
            // loaded. One frame runs, then SettleFrames more.
            Engine.Reset();
            Engine.SetScreen(1280, 720, 160);
            Engine.RegisterScene(0, MenuScene.Build);
            Engine.RegisterScene(1, BoardScene.Build);
            Engine.LoadScene(0);
            Engine.Frame();
            Frames(SettleFrames);
        }

        public bool Quit
        {
            get { return Engine.QuitRequested; }
        }

        public void Frames(int count)
        {
            // Stops early once a quit is requested, so fewer than count frames may run.
            for (var i = 0; i < count && !Quit; i++)
            {
                Engine.Frame();
            }
        }

        /// <summary>Runs one typed command; gives what it reports, then the screen.</summary>
        public string Execute(string line)
        {
            var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            var args = words.Skip(1).ToArray();
            // Parses argument i with the invariant culture, so "1.5" reads the same everywhere. A
            // missing argument throws IndexOutOfRangeException, which the catch below turns into a
            // report.
            Func<int, float> number = i => float.Parse(args[i], CultureInfo.InvariantCulture);
            string report = null;
            // Fingers held by an earlier touch are lifted before any other command runs.
            if (_touching && words[0] != "touch")
            {
                Touch();
            }
            try
            {
                report = Run(words[0], args, number);
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                report = "cannot read the command: " + line;
            }
            return (report == null ? "" : report + "\n") + Screen();
        }

        private string Run(string command, string[] args, Func<int, float> number)
        {
            string report = null;
            switch (command)
            {
                case "show":
                    break;
                case "frames":
                    // Without an argument one frame runs. "frames 2.7" runs 2, because of the
                    // integer cast.
                    Frames(args.Length > 0 ? (int)number(0) : 1);
                    break;
                case "press":
                    // Offsets apply only when both are given. In "press 3 5" the lone 5 is
                    // ignored.
                    report = Press(args[0], args.Length > 2 ? number(1) : 0, args.Length > 2 ? number(2) : 0);
                    break;
                case "hover":
                    report = Hover(args.Length > 0 ? args[0] : null);
                    break;
                case "tap":
                    report = Tap((int)number(0));
                    break;
                case "drag":
                    // A third argument names the UI object the drag starts on. rdrag always starts
                    // at Corner with the right button.
                    report = Drag(number(0), number(1), args.Length > 2 ? args[2] : null, 0);
                    break;
                case "rdrag":
                    report = Drag(number(0), number(1), null, 1);
                    break;
                case "dclick":
                    DoubleClick();
                    break;
                case "scroll":
                    Scroll(number(0));
                    break;
                case "touch":
                    // Arguments are read in x, y pairs. Integer division drops an odd last number,
                    // so five numbers give two fingers and no numbers lift all fingers.
                    Touch(Enumerable.Range(0, args.Length / 2).Select(i => new Vector2(number(2 * i), number(2 * i + 1))).ToArray());
                    break;
                case "key":
                    Key(args[0]);
                    break;
                default:
                    report = "unknown command: " + command;
                    break;
            }
            return report;
        }

        /// <summary>
        /// Presses a showing button found by FindButton, at its position plus the offset. The
        /// button's raycast filter decides whether the point hits it. On a hit, onClick is invoked
        /// during the release and the button becomes selected. Otherwise the click falls through
        /// with selection cleared and the pointer not over UI, and a report says so.
        /// </summary>
        public string Press(string key, float dx = 0, float dy = 0)
        {
            var button = FindButton(key);
            if (button == null)
            {
                return "no button " + key + " is showing";
            }
            if (!Reachable(button))
            {
                return key + " does not take presses now";
            }
            var point = (Vector2)button.transform.position + new Vector2(dx, dy);
            var filter = button.GetComponent<ICanvasRaycastFilter>();
            var reaches = filter == null || filter.IsRaycastLocationValid(point, null);
            if (EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(reaches ? button.gameObject : null);
            }
            Click(point, reaches, reaches ? button.onClick.Invoke : (Action)null);
            Frames(SettleFrames);
            return reaches ? null : "the press passed through " + key;
        }

        /// <summary>
        /// Sends pointer-exit to the previous button and pointer-enter to the new one. A null key
        /// only ends the hover. An unknown key still sends the exit and clears _hovered before
        /// reporting.
        /// </summary>
        public string Hover(string key)
        {
            var data = new PointerEventData(EventSystem.current);
            if (_hovered != null)
            {
                foreach (var handler in _hovered.gameObject.GetComponents<IPointerExitHandler>())
                {
                    handler.OnPointerExit(data);
                }
            }
            _hovered = key == null ? null : FindButton(key);
            if (_hovered != null)
            {
                foreach (var handler in _hovered.gameObject.GetComponents<IPointerEnterHandler>())
                {
                    handler.OnPointerEnter(data);
                }
            }
            Frames(1);
            return key != null && _hovered == null ? "no button " + key + " is showing" : null;
        }

        /// <summary>
        /// A location's world x and z serve directly as its screen point, following
        /// BoardScene.LocationPosition. For example, location 1 is clicked at (90, 80). Any UI
        /// selection is cleared first.
        /// </summary>
        public string Tap(int location)
        {
            var target = GameObject.Find("Location_" + location);
            if (target == null)
            {
                return "no location " + location;
            }
            if (EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(null);
            }
            var position = target.transform.position;
            Click(new Vector2(position.x, position.z));
            Frames(SettleFrames);
            return null;
        }

        /// <summary>
        /// A drag with the left (0) or right (1) button in five steps. Started on the UI object
        /// NAME, it also goes to the handlers of the object's event trigger.
        /// </summary>
        public string Drag(float dx, float dy, string name, int button)
        {
            // Takes the first scene object with that name that is also showing.
            var target = name == null ? null : Engine.SceneObjects().FirstOrDefault(go => go.name == name && Showing(go));
            if (name != null && target == null)
            {
                return "no object " + name + " is showing";
            }
            var trigger = target == null ? null : target.GetComponent<EventTrigger>();
            Action<EventTriggerType> raise = type => { if (trigger != null) trigger.Raise(type); };
            // A drag on an object starts at its position. A drag without one starts at Corner, off
            // the map.
            var start = target == null ? Corner : (Vector2)target.transform.position;
            Engine.PointerOverUI = target != null;
            MoveTo(start);
            Input.FeedButton(button, true);
            Engine.Frame();
            raise(EventTriggerType.PointerDown);
            // Moves in five equal steps, 20% to 100% of the offset, with a frame and a Drag event
            // after each. For dx 100 the pointer passes start+20, +40, +60, +80 and +100.
            for (var i = 1; i <= 5; i++)
            {
                Input.FeedMouse(start + new Vector2(dx, dy) * (i / 5f));
                Engine.Frame();
                raise(EventTriggerType.Drag);
            }
            Input.FeedButton(button, false);
            Engine.Frame();
            // PointerUp and EndDrag both follow the release frame, in that order.
            raise(EventTriggerType.PointerUp);
            raise(EventTriggerType.EndDrag);
            Engine.PointerOverUI = false;
            Frames(SettleFrames);
            return null;
        }

        public void DoubleClick()
        {
            // The second click finds the pointer already at Corner, so it adds no move frame. Each
            // click runs two frames.
            Click(Corner);
            Click(Corner);
            Frames(SettleFrames);
        }

        public void Scroll(float amount)
        {
            Input.FeedScroll(amount);
            Frames(SettleFrames);
        }

        /// <summary>Holds fingers at these screen points for a frame; none lifts them.</summary>
        public void Touch(params Vector2[] fingers)
        {
            // A call with no points clears the flag and feeds an empty touch set.
            _touching = fingers.Length > 0;
            Input.FeedTouches(fingers);
            Frames(1);
        }

        public void Key(string key)
        {
            // The key name is parsed without regard to case, so "space" gives KeyCode.Space.
            Input.FeedKey((KeyCode)Enum.Parse(typeof(KeyCode), key, true));
            Frames(SettleFrames);
        }

        /// <summary>
        /// A left click: a frame with the button down, then one with it up; a click on the UI calls
        /// its handler between the two, as the engine's event system does on release.
        /// </summary>
        private static void Click(Vector2 point, bool onUi = false, Action released = null)
        {
            // The UI flag is raised only for this click and lowered after its second frame.
            Engine.PointerOverUI = onUi;
            MoveTo(point);
            Input.FeedButton(0, true);
            Engine.Frame();
            Input.FeedButton(0, false);
            if (released != null)
            {
                released();
            }
            Engine.Frame();
            Engine.PointerOverUI = false;
        }

        /// <summary>The pointer moves to the point before a press, as a hand does.</summary>
        private static void MoveTo(Vector2 point)
        {
            // The extra frame runs only when the pointer actually moves, so repeated presses at
            // one point stay two frames long.
            if ((Vector2)Input.mousePosition - point != Vector2.zero)
            {
                Input.FeedMouse(point);
                Engine.Frame();
            }
        }

        /// <summary>Shown: active, not scaled away, and not faded out by a canvas group.</summary>
        public static bool Showing(GameObject go)
        {
            if (!go.activeInHierarchy)
            {
                return false;
            }
            var scale = go.transform.lossyScale;
            // A world x or y scale below 0.01 counts as scaled away.
            if (Math.Abs(scale.x) < 0.01f || Math.Abs(scale.y) < 0.01f)
            {
                return false;
            }
            // Walks from the object up to its root. Any CanvasGroup at alpha 0.01 or below hides
            // everything beneath it.
            for (var t = go.transform; t != null; t = t.parent)
            {
                var group = t.GetComponent<CanvasGroup>();
                if (group != null && group.alpha <= 0.01f)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Takes presses only when the button is interactable and enabled and no CanvasGroup on it
        /// or above it blocks interaction or raycasts. Whether it shows is checked separately, by
        /// Buttons().
        /// </summary>
        private static bool Reachable(Button button)
        {
            if (!button.interactable || !button.enabled)
            {
                return false;
            }
            for (var t = button.transform; t != null; t = t.parent)
            {
                var group = t.GetComponent<CanvasGroup>();
                if (group != null && (!group.interactable || !group.blocksRaycasts))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>The path of names below the object's root.</summary>
        public static string PathOf(GameObject go)
        {
            var path = go.name;
            // The loop stops before the root, so the root's name is left out. A seat part below
            // GameCanvas reads "Seats/SeatPanel0/...", while Location_1 below Map reads just
            // "Location_1".
            for (var t = go.transform.parent; t != null && t.parent != null; t = t.parent)
            {
                path = t.name + "/" + path;
            }
            return path;
        }

        public List<Button> Buttons()
        {
            // Keeps the order of Engine.SceneObjects(). Screen and FindButton both depend on that
            // order for their numbering.
            return Engine.SceneObjects().Where(Showing).Select(go => go.GetComponent<Button>()).Where(b => b != null).ToList();
        }

        /// <summary>By its number on the screen, its path or its name.</summary>
        public Button FindButton(string key)
        {
            var buttons = Buttons();
            int index;
            if (int.TryParse(key, out index))
            {
                // Numbers count from 1, as printed by Screen. Out-of-range numbers give null.
                return index >= 1 && index <= buttons.Count ? buttons[index - 1] : null;
            }
            // An exact path match wins. Failing that, the first button whose path ends in "/key"
            // or whose name equals key is used.
            return buttons.FirstOrDefault(b => PathOf(b.gameObject) == key) ?? buttons.FirstOrDefault(b => PathOf(b.gameObject).EndsWith("/" + key) || b.name == key);
        }

        public string Screen()
        {
            var screen = new StringBuilder();
            screen.AppendLine("== " + (Engine.CurrentScene == 0 ? "menu" : "board") + " ==");
            var board = Engine.CurrentScene == 1;
            // Lists non-empty texts that have a parent that is not a button, since button labels
            // are printed with their buttons. On the board, texts under Seats/ and PhantomSlip/
            // are left out, because Board prints those areas itself.
            var texts = Engine.SceneObjects().Where(Showing).Select(go => go.GetComponent<Text>())
                .Where(t => t != null && t.text != "" && t.transform.parent != null && t.transform.parent.GetComponent<Button>() == null)
                .Where(t => !board || !(PathOf(t.gameObject).StartsWith("Seats/") || PathOf(t.gameObject).StartsWith("PhantomSlip/")));
            foreach (var text in texts)
            {
                // Only the first line of the text is printed, followed by " ..." when more lines
                // follow.
                screen.AppendLine("text " + PathOf(text.gameObject) + ": " + text.text.Split('\n')[0] + (text.text.Contains("\n") ? " ..." : ""));
            }
            var number = 0;
            foreach (var button in Buttons())
            {
                var label = button.GetComponentInChildren<Text>();
                var image = button.GetComponent<Image>();
                // Prints the number, the path, the label in quotes when it is non-empty, the image
                // colour and the label colour.
                screen.AppendLine(string.Format("[{0}] {1}{2} {3}{4}", ++number, PathOf(button.gameObject),
                    label != null && label.text != "" ? " \"" + label.text + "\"" : "", image != null ? image.color.ToString() : "",
                    label != null ? " text " + label.color : ""));
            }
            // Any showing object whose name contains "Overlay" is listed, with the "(Clone)"
            // suffix of instantiated prefabs removed.
            var overlays = Engine.SceneObjects().Where(go => go.name.Contains("Overlay") && Showing(go)).Select(go => go.name.Replace("(Clone)", ""));
            screen.AppendLine("overlays: " + string.Join(", ", overlays));
            // A loading icon is reported only while its CanvasGroup alpha is above 0, with its z
            // rotation rounded to whole degrees.
            foreach (var loading in Engine.SceneObjects().Where(Showing).Select(go => go.GetComponent<LoadingBehavior>()).Where(l => l != null && l.GetComponent<CanvasGroup>().alpha > 0))
            {
                screen.AppendLine("loading: icon at " + loading.ToRotate.localEulerAngles.z.ToString("F0"));
            }
            if (board)
            {
                Board(screen);
            }
            return screen.ToString();
        }

        private static void Board(StringBuilder screen)
        {
            var game = GameState.Instance;
            // The turn lines appear only once an actor is on turn.
            if (game.CurrentActor != null)
            {
                screen.AppendLine(string.Format("round {0}, step {1}, on turn: {2}", game.CurrentRoundHumanReadable, game.AlreadyPlayedSteps, game.CurrentActor.Name));
                var site = game.GetCurrentSiteForCurrentActor();
                if (site != null)
                {
                    // Only neighbours numbered below 100 are listed, each with its transport type
                    // names joined by "/".
                    screen.AppendLine("roads from " + site.Index + ": " + string.Join(", ", site.Neighbours.Where(n => n.First < 100)
                        .Select(n => n.First + " " + string.Join("/", n.Second.TransportTypes.Select(t => t.Name)))));
                }
            }
            foreach (var piece in GameObject.FindGameObjectsWithTag("Player").Select(go => go.GetComponent<PlayerGameObject>()))
            {
                // A piece counts as on a location when it is within 5 units of one, and otherwise
                // as travelling.
                var at = GameObject.FindGameObjectsWithTag("Location").FirstOrDefault(l => Vector3.Distance(l.transform.position, piece.transform.position) < 5);
                var shown = piece.GetComponentsInChildren<MeshRenderer>().Any(r => r.enabled);
                screen.AppendLine(string.Format("piece {0} ({1}) {2}, {3}, target {4}", piece.name, piece.Name,
                    at != null ? "on " + at.GetComponent<LocationBehaviour>().Number : "travelling",
                    shown ? "shown" : "hidden", piece.CurrentLocationTarget != null ? piece.CurrentLocationTarget.Number : "-"));
            }
            foreach (var seat in UnityEngine.Object.FindObjectsOfType<PlayerMenuHandler>().Where(s => Showing(s.gameObject)))
            {
                var tickets = seat.transform.Find("Tickets");
                var counts = Enumerable.Range(0, tickets.childCount).Select(tickets.GetChild)
                    .Select(t => t.name + " " + t.Find("Text").GetComponent<Text>().text + (t.GetComponent<Image>().color.ToString() == Color.gray.ToString() ? " grey" : ""));
                screen.AppendLine(string.Format("{0}: colour {1}; {2}", PathOf(seat.transform.parent.gameObject),
                    seat.transform.Find("PlayerBackground").GetComponent<Image>().color, string.Join(", ", counts)));
            }
            var slip = GameObject.Find("PhantomSlip");
            if (slip != null)
            {
                var x = slip.transform.localPosition.x;
                var till = slip.transform.Find("TillArrival").GetComponent<Text>();
                // Previous i reports its Image child's sprite name, or "-" without a sprite.
                // "dark" is added when the Previous slot itself is 0.4 grey.
                var last = Enumerable.Range(0, 6).Select(i => slip.transform.Find("Previous" + i))
                    .Select(p => p.Find("Image").GetComponent<Image>().sprite)
                    .Select((s, i) => s == null ? "-" : s.name + (slip.transform.Find("Previous" + i).GetComponent<Image>().color.ToString() == new Color(0.4f, 0.4f, 0.4f).ToString() ? " dark" : ""));
                var cells = slip.transform.Find("RoundsPanel/Grid");
                var rounds = Enumerable.Range(0, cells.childCount).Select(cells.GetChild).Select(c =>
                    c.Find("Number").GetComponent<Text>().text
                    + (c.GetComponent<Image>().color.ToString() == Color.red.ToString() ? "*" : c.GetComponent<Image>().color.ToString() == Color.black.ToString() ? "!" : "")
                    + (c.childCount > 1 ? ":" + c.GetChild(1).name.Replace("(Clone)", "") : ""));
                // x of 499 or more reads closed and 301 or less reads open. The slip is built at
                // 500, so it starts closed.
                screen.AppendLine(string.Format("slip {0} (x {1:F0}): round {2}, reveal in {3} ({4}), last tickets: {5}", x >= 499 ? "closed" : x <= 301 ? "open" : "part open", x,
                    slip.transform.Find("Round").GetComponent<Text>().text, till.text, till.color.ToString() == Color.red.ToString() ? "red" : "black", string.Join(", ", last)));
                screen.AppendLine("rounds: " + string.Join(" ", rounds));
            }
            var rig = GameObject.Find("CameraRig");
            var camera = Camera.main;
            // Reports the rig position and angles, the name and height of Camera.main (or "none"
            // with height 0), and ", locked" while the movement behaviour is locked.
            screen.AppendLine(string.Format("camera: rig at {0}, angles {1}, {2} at height {3:F0}{4}", rig.transform.position, rig.transform.eulerAngles,
                camera != null ? camera.name : "none", camera != null ? camera.transform.position.y : 0, rig.GetComponent<CameraMovementBehaviour>().Locked ? ", locked" : ""));
            var overview = GameObject.Find("OverviewCamera");
            screen.AppendLine("overview camera at " + overview.transform.position);
            var light = GameObject.Find("DayNight");
            // Reports the DayNight rig's x angle, whether Stars is active, both lights' shadow
            // strengths and the game's time of day.
            screen.AppendLine(string.Format("light: angle {0:F0}, stars {1}, shadows {2:F2}/{3:F2}, time {4:F1}", light.transform.eulerAngles.x,
                light.transform.Find("Stars").gameObject.activeSelf ? "on" : "off", light.GetComponent<LightControl>().PrimaryLight.shadowStrength,
                light.GetComponent<LightControl>().SecondaryLight.shadowStrength, game.TimeOfDay));
        }
    }
}
