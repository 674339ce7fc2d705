/*
 * Drives the game from a console. Start resets EngineHost, hands it Scenes.Build, builds scene 0
 * and steps until the active scene's build index is 2. Main then feeds each typed line to Do,
 * which splits it into a verb and an argument, applies the input through Button.onClick, CF2Input
 * or Input.SetKey, advances the engine by a step or by seconds, and answers with Screen's report.
 * Screen and FindButton both go through VisibleButtons, so a command can press only what the
 * report lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ControlFreak2;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Plays the Unity player's part: builds the scenes, runs the frame loop and turns typed commands into the
    /// taps, keys and stick moves a player makes.
    /// </summary>
    public static class Host
    {
        /// <summary>
        /// Names in this list go to CF2Input.SetAxis; any other name after hold or release is set
        /// as a button.
        /// </summary>
        static readonly string[] axes = { "Horizontal", "Vertical" };

        public static void Start()
        {
            EngineHost.Reset();
            EngineHost.SceneBuilder = Scenes.Build;
            // Scene 0 is built directly, while later scenes get their objects through the
            // SceneBuilder set just above.
            Scenes.Build(0);
            // The boot scene loads the data and then the main menu scene.
            for (int i = 0; i < 60 * 30 && SceneManager.GetActiveScene().buildIndex != 2; i++)
                EngineHost.Step();
            // Runs whether the loop reached scene 2 or stopped after 1800 steps; no error is
            // raised if the menu never loaded.
            EngineHost.Run(2f);
        }

        public static string Do(string command)
        {
            // At most two pieces come out, the verb and the rest: "hold Horizontal -1" gives verb
            // "hold" and argument "Horizontal -1".
            string[] words = command.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            // A blank line advances nothing and only reports the screen.
            if (words.Length == 0)
                return Screen();
            string arg = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "press":
                    Button button = FindButton(arg);
                    if (button == null)
                        return "no button '" + arg + "'; visible: " + string.Join(", ", VisibleButtons().Select(b => b.name));
                    // The click handlers are invoked directly, with no pointer event, and one
                    // second then runs so transitions can finish.
                    button.onClick.Invoke();
                    EngineHost.Run(1f);
                    break;
                case "hold":
                case "release":
                    string[] parts = arg.Split(' ');
                    // "hold Horizontal -1" sets the axis to -1, "hold Vertical" sets it to 1, and
                    // "release" sets 0; for a button, hold sets it down and release up. A single
                    // step follows, so the value stays in place across later commands until
                    // released.
                    if (axes.Contains(parts[0]))
                        CF2Input.SetAxis(parts[0], words[0] == "hold" ? (parts.Length > 1 ? float.Parse(parts[1]) : 1f) : 0f);
                    else
                        CF2Input.SetButton(parts[0], words[0] == "hold");
                    EngineHost.Step();
                    break;
                case "key":
                    KeyCode key;
                    // Parsing ignores case, so "escape" finds KeyCode.Escape.
                    if (!Enum.TryParse(arg, true, out key))
                        return "no key '" + arg + "'";
                    // The key is down for exactly one step and up again before the one-second run.
                    Input.SetKey(key, true);
                    EngineHost.Step();
                    Input.SetKey(key, false);
                    EngineHost.Run(1f);
                    break;
                case "wait":
                    EngineHost.Run(arg.Length > 0 ? float.Parse(arg) : 1f);
                    break;
                default:
                    // "quit" also lands here, because Main catches it before calling Do; nothing
                    // advances for an unknown verb.
                    return "commands: press <button>, hold <button|axis> [value], release <button|axis>, key <key>, wait <seconds>, quit";
            }
            return Screen();
        }

        /// <summary>
        /// The buttons a player can tap: an open dialog covers everything behind it.
        /// </summary>
        static IEnumerable<Button> VisibleButtons()
        {
            BaseDialog dialog = OpenDialog();
            // IsChildOf is also true for the dialog's own transform, so a button on the dialog
            // root counts too.
            return UnityEngine.Object.FindObjectsOfType<Button>().Where(b => b.gameObject.activeInHierarchy && b.interactable
                && (dialog == null || b.transform.IsChildOf(dialog.transform)));
        }

        static BaseDialog OpenDialog()
        {
            BaseDialog dialog = DialogManager.CurrentDialog();
            // A dialog that is current but inactive is treated as no dialog, so it hides nothing.
            return dialog != null && dialog.gameObject.activeInHierarchy ? dialog : null;
        }

        static string PathOf(Transform t)
        {
            // Builds the path from the root down, as in "Root/Panel/Play".
            return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
        }

        /// <summary>
        /// A button by its name or the end of its path; "name#2" takes the second of several alike.
        /// </summary>
        static Button FindButton(string name)
        {
            int nth = 1;
            int mark = name.LastIndexOf('#');
            // "Play#2" gives name "Play" and nth 2, so Skip(1) takes the second match. A '#' at
            // position 0 stays in the name, and with a suffix that isn't a number TryParse leaves
            // nth at 0, so the name is kept whole and Skip(-1) skips nothing.
            if (mark > 0 && int.TryParse(name.Substring(mark + 1), out nth))
                name = name.Substring(0, mark);
            // "Panel/Play" matches any button whose path ends in that segment pair.
            return VisibleButtons().Where(b => b.name == name || PathOf(b.transform).EndsWith("/" + name)).Skip(nth - 1).FirstOrDefault();
        }

        public static string Screen()
        {
            StringBuilder sb = new StringBuilder();
            ViewManager views = UnityEngine.Object.FindObjectOfType<ViewManager>();
            BaseDialog dialog = OpenDialog();
            // For example "scene 2 | view 1 | dialog -", with "-" where no ViewManager or open
            // dialog exists.
            sb.AppendLine(string.Format("scene {0} | view {1} | dialog {2}", SceneManager.GetActiveScene().buildIndex,
                views != null ? views.currentViewIndex.ToString() : "-", dialog != null ? dialog.name : "-"));
            foreach (Hub hub in UnityEngine.Object.FindObjectsOfType<Hub>().Where(h => h.gameObject.activeInHierarchy).OrderBy(h => h.name))
                sb.AppendLine(string.Format("{0}: HP {1:0}% KI {2}", hub.name, hub.IMG_HP.fillAmount * 100, hub.TXT_KI.text));
            IEnumerable<string> texts = UnityEngine.Object.FindObjectsOfType<Text>()
                .Where(t => t.gameObject.activeInHierarchy && !string.IsNullOrEmpty(t.text)).Select(t => t.name + ": " + t.text.Replace("\n", " "));
            sb.AppendLine("texts: " + string.Join(" | ", texts));
            sb.Append("buttons: " + string.Join(", ", VisibleButtons().Select(b => b.name)));
            return sb.ToString();
        }

        static void Main()
        {
            Start();
            Console.WriteLine(Screen());
            string line;
            // Stops when the game asks to quit, when input ends (ReadLine returns null) or on
            // "quit".
            while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
                Console.WriteLine(Do(line));
            // Application.Quit is called only if the game has not already asked to quit.
            if (!EngineHost.QuitRequested)
                Application.Quit();
        }
    }
}
