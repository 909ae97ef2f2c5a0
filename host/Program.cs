// The start: boots what the game's first scene holds, then reads commands one a line (from the terminal
// or a file), runs a frame after each and prints the game's log. It does the engine's part only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

static class Program
{
    /// <summary>The scene loading done for the engine: which scripts each scene's objects carry
    /// ("Script" on the root, "child/path:Script" below it). Every prefab also carries the script of its name.</summary>
    static readonly Dictionary<string, string[]> SceneScripts = new Dictionary<string, string[]>
    {
        ["Base"] = new[] { "BCSceneManager", "WWWManager", "UI_Top:Prefab_Button_Gem", "Object_First_Intro:Intro", "Object_First_Intro/Character:CharacterManager",
            "BecomeVideoAds:BecomeVideoAds", "Choice_DB:Choice_DB" },
        ["MainScene"] = new[] { "Label_Gem:Prefab_Label_Gem" },
        ["EpisodeScene"] = new[] { "Prefab_Btn_EP:EP_Scale" },
        ["RoomScene"] = new[] { "Room", "Store", "SpecialDate", "SpecialPotion", "Prefab_Day:Day_Prefab", "Prefab_Love:Love_Prefab" },
        ["Popup_Gem"] = new[] { "Offerwall:Prefab_Offerwall" },
        ["Prefab_Kakao_Left"] = new[] { "TalkBox" },
        ["Prefab_Kakao_Right"] = new[] { "TalkBox" },
        ["VideoAdsSample"] = new[] { "BecomeVideoAds" },
    };

    static int Main(string[] args)
    {
        // Arguments are told apart by whether a file of that name exists: with "RoomScene
        // cmds.txt", and cmds.txt present, the scene is RoomScene and commands come from cmds.txt.
        // With no arguments, the scene is "Base" and commands are read from the terminal.
        string scene = args.FirstOrDefault(a => !File.Exists(a)) ?? "Base";
        string script = args.FirstOrDefault(File.Exists);
        TextReader input = script == null ? Console.In : new StreamReader(script);
        Assembly.Load("Game");
        // Copies the scene table into the simulation; a key already there is overwritten.
        foreach (KeyValuePair<string, string[]> entry in SceneScripts) Simulation.PrefabScripts[entry.Key] = entry.Value;

        // The root object takes the scene's name and its script. One frame is then run before the
        // first command is read.
        GameObject root = new GameObject(scene);
        root.AddComponent(Simulation.FindScript(scene));
        Simulation.AddTableScripts(root, scene);
        Simulation.Frame();

        string line;
        while ((line = input.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and "#" lines are skipped without an echo or a frame.
            if (line.Length == 0 || line.StartsWith("#")) continue;
            // Echoes only for a file, so the log shows which command caused each output.
            if (script != null) Console.WriteLine("> " + line);
            if (line == "quit") break;
            // A failing command prints its message and the loop goes on. Reflection wraps the
            // method's exception, so its inner exception is the one shown.
            try { Run(line); }
            catch (Exception e) { Console.WriteLine("EXCEPTION: " + (e.InnerException ?? e).Message); }
            Console.Out.Flush();
        }
        return 0;
    }

    static void Run(string line)
    {
        // Splits at the first space only: "gui Play now" gives the command "gui" and the argument
        // "Play now". With no space the argument is null.
        string[] parts = line.Split(new[] { ' ' }, 2);
        string arg = parts.Length > 1 ? parts[1].Trim() : null;
        switch (parts[0])
        {
            // tree, prefs, wait and unknown commands return early. Only the commands that act on
            // the game fall through to the extra frame.
            case "tree": Console.Write(Simulation.Tree()); return;
            case "prefs": Console.WriteLine(PlayerPrefs.Dump()); return;
            case "wait": Simulation.Wait(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture)); return;
            case "back": Simulation.PressBack(); break;
            case "gui": Simulation.PressGui(arg); break;
            case "pause": Simulation.Pause(true); break;
            case "resume": Simulation.Pause(false); break;
            case "call": Call(arg); break;
            case "click": Click(arg); break;
            case "type": Type(arg); break;
            default: Console.WriteLine("unknown command: " + parts[0]); return;
        }
        Simulation.Frame();
    }

    /// <summary>What a button wired in the scene does: the method on the live script, given the child
    /// object of that name (as the scene holds it) or the value.</summary>
    static void Call(string arg)
    {
        string[] parts = arg.Split(new[] { ' ' }, 2);
        string[] target = parts[0].Split('.');
        System.Type type = Simulation.FindScript(target[0]) ?? throw new Exception("no script " + target[0]);
        // Only components on objects active in the hierarchy count. An exact type match is
        // preferred to a subclass, and among matches the last one listed wins.
        List<Component> live = Simulation.LiveObjects().Where(g => g.activeInHierarchy).SelectMany(Simulation.Components).ToList();
        Component c = live.LastOrDefault(x => x.GetType() == type) ?? live.LastOrDefault(type.IsInstanceOfType)
            ?? throw new Exception("no live " + target[0]);
        // The method is picked by name and by having no parameters or one parameter, depending on
        // whether text follows the target.
        int argc = parts.Length > 1 ? 1 : 0;
        MethodInfo m = null;
        // Walks up from the script's type with DeclaredOnly, so a method declared on the nearest
        // type hides one of the same name and parameter count on a base type.
        for (System.Type t = type; m == null && t != null; t = t.BaseType)
            m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                .FirstOrDefault(x => x.Name == target[1] && x.GetParameters().Length == argc);
        if (m == null) throw new Exception("no method " + parts[0]);
        object[] values = argc == 0 ? new object[0] : new[] { Value(c, m.GetParameters()[0].ParameterType, parts[1]) };
        m.Invoke(c, values);
    }

    static object Value(Component c, System.Type type, string text)
    {
        // Any other parameter type is converted with the invariant culture, so "1.5" becomes 1.5f
        // whatever the machine's locale.
        if (type != typeof(GameObject)) return Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
        // A name match anywhere under the component's object comes first, the last one found
        // winning. Otherwise the text is looked up as a path below the object's transform.
        GameObject found = Simulation.SelfAndDescendants(c.gameObject).LastOrDefault(g => g.name == text);
        return found ?? c.transform.Find(text).gameObject;
    }

    static GameObject Object(string path)
    {
        return Simulation.FindObject(path) ?? throw new Exception("no object " + path);
    }

    static void Click(string path)
    {
        UIButton button = Object(path).GetComponent<UIButton>();
        // The warning is only printed; the empty list is still executed.
        if (button.onClick.Count == 0) Console.WriteLine("(nothing is wired to " + path + ")");
        EventDelegate.Execute(button.onClick);
    }

    static void Type(string arg)
    {
        string[] parts = arg.Split(new[] { ' ' }, 2);
        GameObject g = Object(parts[0]);
        // With no text after the path, inputs and the label are set to empty.
        string text = parts.Length > 1 ? parts[1] : string.Empty;
        // Every UIInput on the object gets the text, then the object's UILabel does too.
        foreach (UIInput input in Simulation.Components(g).OfType<UIInput>()) input.value = text;
        g.GetComponent<UILabel>().text = text;
    }
}
