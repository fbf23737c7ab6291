// The start: does Unity's part for the game. Loads scene 0, then turns each typed command into a
// click, a trigger contact or a key press, runs the frames and prints what is showing.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Main reads one command per line, and Run turns it into an action and a frame count. A return of
/// -1 means nothing ran, so Main neither steps frames nor prints. Otherwise Engine.Frame runs that
/// many times and Status prints, reading GameManager's UI_ fields by reflection. Show prints an
/// object's transform and, through Text, each component's public fields.
/// </summary>
public static class Program {
    public static void Main (string[] args) {
        // Read when scene 1 is built, so it has to be set before any load.
        Scenes.Endless = args.Contains ("endless");
        Scenes.Register ();
        Engine.Load (0);
        Console.WriteLine (Status ());
        string line;
        // QuitRequested is checked before reading, so Application.Quit during the last frames ends
        // the loop without waiting for another line.
        while (!Engine.QuitRequested && (line = Console.ReadLine ()) != null && line.Trim () != "quit") {
            string[] words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
            int frames = words.Length == 0 ? -1 : Run (words);
            if (frames >= 0) {
                for (int i = 0; i < frames; i++) {
                    Engine.Frame ();
                }
                Console.WriteLine (Status ());
            }
        }
    }

    /// <summary>
    /// Carries out one command and returns how many frames to run, or -1 when it could not.
    /// </summary>
    static int Run (string[] w) {
        // The form is the verb and its argument count: "click GameManager SwitchVehicle 1" gives
        // "click 3".
        string form = w[0] + " " + (w.Length - 1);
        if (form == "wait 1" && float.TryParse (w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) {
            // Sixty frames a second, rounded: "wait 0.5" runs 30 frames, "wait 0" only prints the
            // status, and a negative wait fails and prints nothing.
            return (int)Math.Round (seconds * 60);
        }
        if (form == "key 1" && Enum.TryParse (w[1], out KeyCode key)) {
            Engine.PressKey (key);
            return 1;
        }
        if (!new[] { "click 2", "click 3", "touch 2", "show 1" }.Contains (form)) {
            Console.WriteLine ("unknown command: " + string.Join (" ", w));
            return -1;
        }
        GameObject go = Find (w[1]);
        if (go == null) {
            return -1;
        }
        if (w[0] == "show") {
            Show (go);
        }
        else if (w[0] == "touch") {
            GameObject trigger = Find (w[2]);
            if (trigger == null) {
                return -1;
            }
            // The second object's Collider is passed as the contact; if it has none, null is sent.
            go.SendMessage ("OnTriggerEnter", trigger.GetComponent<Collider> ());
        }
        else if (w.Length == 3) {
            go.SendMessage (w[2]);
        }
        else {
            // Tried as int, then bool, then the name of any object in the scene, active or not; so
            // "7" is always a number and never an object named 7.
            object arg = int.TryParse (w[3], out int number) ? number : bool.TryParse (w[3], out bool flag) ? flag : Engine.Objects.FirstOrDefault (o => o.name == w[3]);
            if (arg == null) {
                Console.WriteLine ("no object named " + w[3]);
                return -1;
            }
            go.SendMessage (w[2], arg);
        }
        // A done command steps one frame, so its effect runs once before the status prints.
        return 1;
    }

    static GameObject Find (string name) {
        GameObject go = GameObject.Find (name);
        if (go == null) {
            Console.WriteLine ("no active object named " + name);
        }
        return go;
    }

    static void Show (GameObject go) {
        Transform t = go.transform;
        Console.WriteLine (go.name + ": active " + go.activeSelf + ", position " + t.position + ", euler " + t.eulerAngles + ", scale " + t.localScale);
        foreach (Component c in go.GetComponents<Component> ()) {
            FieldInfo[] fields = c.GetType ().GetFields (BindingFlags.Instance | BindingFlags.Public);
            Console.WriteLine ("  " + c.GetType ().Name + ": " + string.Join (", ", fields.Select (f => f.Name + " " + Text (f.GetValue (c)))));
        }
    }

    static string Text (object value) {
        if (value is Array array) {
            return "[" + string.Join (" ", array.Cast<object> ().Select (Text)) + "]";
        }
        // Unity objects print by name, and a null field as an empty string.
        return value is UnityEngine.Object o ? o.name : value + "";
    }

    /// <summary>
    /// The panels that are showing, with their buttons' labels, and GameManager's state; "splash"
    /// before scene 1.
    /// </summary>
    static string Status () {
        GameManager gm = UnityEngine.Object.FindObjectOfType<GameManager> ();
        if (gm == null) {
            return "[splash]";
        }
        string panels = "";
        foreach (FieldInfo f in typeof (GameManager).GetFields ().Where (f => f.Name.StartsWith ("UI_"))) {
            GameObject panel = (GameObject)f.GetValue (gm);
            if (panel.activeInHierarchy) {
                // A label is a Text on a panel's grandchild, such as Skin1/Label under
                // UI_SkinsMenu; only objects active in the hierarchy count.
                panels += " " + f.Name + string.Concat (Engine.Objects.Where (o => o.activeInHierarchy && o.transform.parent?.parent == panel.transform && o.GetComponent<Text> () != null).Select (o => " \"" + o.GetComponent<Text> ().text + "\""));
            }
        }
        return "[" + panels.Trim () + "] CurrentLevel " + gm.CurrentLevel + ", SelectedVehicleNum " + gm.SelectedVehicleNum + ", SelectedMaterial " + gm.SelectedMaterial + ", IsGameOver " + gm.IsGameOver;
    }
}
