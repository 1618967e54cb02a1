// The console host: it plays Unity's part. It builds the scene, starts the game, then reads one
// command a line from standard input and prints what each command changed. The save, PlayerPrefs,
// the server's events and its accounts live in the folder given by --save (default ./save).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Facebook.Unity;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        // "--save" is optional; when it is missing, or is the last word with no folder after it,
        // the folder falls back to "save".
        int saveArg = Array.IndexOf(args, "--save");
        // Build must run before Start: Build resets the singleton fields and makes the objects
        // inactive, and Start activates them and runs the first frame.
        Scene.Build(saveArg >= 0 && saveArg + 1 < args.Length ? args[saveArg + 1] : "save");
        Scene.Start();
        // The baseline is taken after the first frame, so what the game shows on starting is not
        // printed as a change; only the effects of later commands are reported.
        List<string> state = Snapshot(null);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Blank lines are skipped entirely: no echo, no frame and no snapshot.
            if (line.Trim().Length == 0)
            {
                continue;
            }
            Console.WriteLine("> " + line);
            try
            {
                // Words are split on single spaces with empty entries removed, so extra spaces are
                // harmless, but no argument can itself contain a space.
                Run(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries));
                // One zero-length frame after each command lets frame-driven code react before the
                // snapshot; it is skipped when Run throws, because the exception jumps past it.
                MonoBehaviour.RunFrame(0f);
            }
            catch (Exception e)
            {
                // Methods invoked by reflection in Call wrap their exceptions in
                // TargetInvocationException, so the inner exception's message is printed instead
                // of the wrapper's.
                Console.WriteLine("error: " + (e is TargetInvocationException ? e.InnerException : e).Message);
            }
            List<string> next = Snapshot(null);
            // Except compares whole lines as strings and as a set, so only new text is printed:
            // lines that disappear are not reported. For example, a count going from "3" to "4"
            // prints just the line with "4".
            foreach (string changed in next.Except(state))
            {
                Console.WriteLine("  " + changed);
            }
            state = next;
        }
        MonoBehaviour.BroadcastAll("OnApplicationQuit");
    }

    /// <summary>
    /// words always has at least one entry, because Main skips blank lines; path is the second
    /// word, or null when there is none.
    /// </summary>
    public static void Run(string[] words)
    {
        string path = words.Length > 1 ? words[1] : null;
        switch (words[0])
        {
            case "click":
                // A click is a press then a release with no frame between them; Item is looked up
                // twice, so both steps check that the object is active.
                Item(path).Press();
                Item(path).Release();
                break;
            case "press":
                Item(path).Press();
                break;
            case "release":
                Item(path).Release();
                break;
            case "scroll":
                // The third word is the value, parsed with the invariant culture so that "0.5"
                // works under any locale.
                Find(path).GetComponent<tk2dUIScrollbar>().Value = float.Parse(words[2], CultureInfo.InvariantCulture);
                break;
            case "wait":
                // Time advances in 0.1 s frames while the running sum stays below the argument,
                // and the bound is re-parsed on each pass: "wait 1" runs about ten frames, "wait
                // 0.05" runs one and "wait 0" runs none.
                for (float t = 0f; t < float.Parse(path, CultureInfo.InvariantCulture); t += 0.1f)
                {
                    MonoBehaviour.RunFrame(0.1f);
                }
                break;
            case "call":
                // The fourth word onward are the method's arguments; leaving out the method name
                // makes words[2] throw.
                Call(Targets(path), words[2], words.Skip(3).ToArray());
                break;
            case "print":
                // With no path the whole scene is printed, clipboard included; with a path, only
                // that object's subtree is printed.
                Snapshot(path == null ? null : Find(path)).ForEach(Console.WriteLine);
                break;
            case "online":
            case "offline":
                // "online" sets local-network reachability; "offline" sets NotReachable.
                Application.internetReachability = words[0] == "online" ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
                break;
            case "device-account":
                // The word "none" clears the account id to null; any other word becomes the id.
                GameAgent.Instance.accountId = path == "none" ? null : path;
                break;
            case "facebook-account":
                // "none" clears the token; any other word becomes a new token that carries only
                // the user id.
                AccessToken.CurrentAccessToken = path == "none" ? null : new AccessToken { UserId = path };
                break;
            case "events":
                MonoSingleton<EventsManager>.Instance.LoadEvents();
                break;
            default:
                // An unknown command throws, and Main prints it as an error line.
                throw new ArgumentException("unknown command " + words[0]);
        }
    }

    // The components of the object at the path, or the Instance of the game's class of that name
    // (PlayerSystem, CloudSaveManager...).
    static object[] Targets(string path)
    {
        // The type is looked up by name in GameManager's assembly; a null path becomes "", which
        // matches no type, so Find is reached and throws "path missing".
        Type type = typeof(GameManager).Assembly.GetType(path ?? "");
        // FlattenHierarchy also finds a public static Instance that is declared on a base class.
        PropertyInfo instance = type == null ? null : type.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
        // A class with an Instance property takes precedence over a scene object of the same name.
        return instance != null ? new[] { instance.GetValue(null) } : Find(path).GetComponents<Component>();
    }

    // Calls a public method of one of the targets; a creature parameter takes the index of a
    // creature slot.
    static void Call(object[] targets, string method, string[] args)
    {
        foreach (object component in targets)
        {
            // The first method takes the given name, needs no more required parameters than there
            // are arguments, and has at least as many parameters as there are arguments. For
            // example, Foo(int a, int b = 2) matches one argument or two. The targets are tried in
            // order.
            MethodInfo m = component.GetType().GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Count(p => !p.IsOptional) <= args.Length && x.GetParameters().Length >= args.Length);
            if (m != null)
            {
                // Missing trailing arguments take their default values. A CreatureSlot parameter
                // takes an index into CreatureSlots, and an enum is parsed by name. Anything else
                // is converted with the invariant culture, so "1.5" becomes a valid float.
                object[] values = m.GetParameters().Select((p, i) => i >= args.Length ? p.DefaultValue
                    : typeof(CreatureSlot).IsAssignableFrom(p.ParameterType) ? PlayerCreatureSystem.Instance.CreatureSlots[int.Parse(args[i])]
                    : p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, args[i])
                    : Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
                object result = m.Invoke(component, values);
                // A void method returns null, so it prints nothing here.
                if (result != null)
                {
                    Console.WriteLine("  = " + result);
                }
                // Only the first target with a fitting method is called.
                return;
            }
        }
        // Reached when no target has a method whose name and argument count fit.
        throw new ArgumentException("no method " + method);
    }

    static tk2dUIItem Item(string path)
    {
        GameObject target = Find(path);
        // An inactive object cannot be pressed, just as a user could not press a hidden button.
        if (!target.activeInHierarchy)
        {
            throw new InvalidOperationException(path + " is not active");
        }
        return target.GetComponent<tk2dUIItem>() ?? throw new ArgumentException("no UI item at " + path);
    }

    // A path of names from a root; "name#N" picks the N-th child of that name's parent.
    public static GameObject Find(string path)
    {
        GameObject found = null;
        // The path is split on '/', and each part is resolved under the previous match.
        foreach (string part in (path ?? throw new ArgumentException("path missing")).Split('/'))
        {
            // LastIndexOf is used so that a name which itself contains '#' still reads its
            // trailing index.
            int hash = part.LastIndexOf('#');
            // The first part is searched among the scene roots; each later part is searched among
            // the children of the previous match.
            IEnumerable<Transform> candidates = found == null ? GameObject.GetRootGameObjects().Select(g => g.transform) : found.transform.Cast<Transform>();
            // With "#N", the name before '#' is ignored and the N-th child of the previous object
            // is taken. At root level found is still null, so a "#N" there yields null and throws.
            // Without '#', the first child with exactly that name wins.
            found = hash >= 0 ? found?.transform.GetChild(int.Parse(part.Substring(hash + 1))).gameObject : candidates.Select(c => c.gameObject).FirstOrDefault(g => g.name == part);
            if (found == null)
            {
                throw new ArgumentException("no object at " + path);
            }
        }
        return found;
    }

    // One line an object that shows something: its path, texts, sprites and states;
    // "(hidden)" where the object is not active in the hierarchy. The prefabs are not in the scene.
    public static List<string> Snapshot(GameObject from)
    {
        var lines = new List<string>();
        // A full snapshot walks every root except Prefabs; a partial one starts at the given
        // object.
        foreach (Transform root in from == null ? GameObject.GetRootGameObjects().Where(g => g.name != "Prefabs").Select(g => g.transform) : new[] { from.transform })
        {
            // A root keeps its plain name; any other start object gets its full path, so every
            // printed path can be fed back to Find.
            Describe(root, root.parent == null ? root.gameObject.name : PathOf(root), lines);
        }
        // The clipboard is read only for a full snapshot, so a copy command shows up as a changed
        // Clipboard line.
        if (from == null && UniPasteBoard.GetClipBoardString().Length > 0)
        {
            lines.Add("Clipboard text=\"" + UniPasteBoard.GetClipBoardString() + "\"");
        }
        return lines;
    }

    static string PathOf(Transform t)
    {
        // Recurses up to the root and joins the segments, for example
        // "UI/AncientBingo/Board/BingoItem#2".
        return t.parent == null ? t.gameObject.name : PathOf(t.parent) + "/" + Segment(t);
    }

    static string Segment(Transform t)
    {
        List<Transform> siblings = t.parent.Cast<Transform>().ToList();
        // "#index" is added only when siblings share the name, and it counts all siblings, which
        // matches Find's GetChild. For example, with children "A", "Cell", "Cell", the second Cell
        // prints as "Cell#2".
        return siblings.Count(s => s.gameObject.name == t.gameObject.name) > 1 ? t.gameObject.name + "#" + siblings.IndexOf(t) : t.gameObject.name;
    }

    static void Describe(Transform t, string path, List<string> lines)
    {
        var parts = new List<string>();
        // Each component adds zero or more parts, in component order.
        foreach (Component c in t.gameObject.GetComponents<Component>())
        {
            // Empty tk2d text is left out and newlines are escaped so that each object stays on
            // one line; UI.Text is shown even when it is empty.
            if (c is tk2dTextMesh && ((tk2dTextMesh)c).text.Length > 0) parts.Add("text=\"" + ((tk2dTextMesh)c).text.Replace("\n", "\\n") + "\"");
            if (c is UnityEngine.UI.Text) parts.Add("text=\"" + ((UnityEngine.UI.Text)c).text + "\"");
            if (c is tk2dBaseSprite && ((tk2dBaseSprite)c).CurrentSprite != null) parts.Add("sprite=" + ((tk2dBaseSprite)c).CurrentSprite.name);
            if (c is SpriteButton) parts.Add(((SpriteButton)c).IsEnabled ? "enabled" : "disabled");
            if (c is ThreeModeSprite) parts.Add("mode=" + ((ThreeModeSprite)c).CurrentMode);
            if (c is ToggleSprite) parts.Add(((ToggleSprite)c).IsEnabled ? "on" : "off");
            if (c is tk2dUIScrollbar) parts.Add("value=" + ((tk2dUIScrollbar)c).Value.ToString("0.##", CultureInfo.InvariantCulture));
            if (c is ParticleSystem && ((ParticleSystem)c).isPlaying) parts.Add("playing");
        }
        if (parts.Count > 0)
        {
            // An object with nothing to show prints no line, but its children are still visited
            // below.
            lines.Add(path + " " + string.Join(" ", parts) + (t.gameObject.activeInHierarchy ? "" : " (hidden)"));
        }
        // Children are visited in order, each with its own segment appended, so duplicate names
        // get indices.
        foreach (Transform child in t.Cast<Transform>().ToList())
        {
            Describe(child, path + "/" + Segment(child), lines);
        }
    }
}
