// The start example: plays Unity's part for the scene. It creates the app object of the template named on the
// command line (ValvovoApp by default), with that template's settings file when it has one, runs the frame loop
// until loading ends, then reads the user's touches from standard input: click <object path>, touch <x> <y>,
// drag <x1> <y1> <x2> <y2>, key <KeyCode name>, wait <seconds>, show, quit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Kiosk
{
    public static void Main(string[] args)
    {
        BaseApplication app = Launch(args.Length > 0 ? args[0] : "ValvovoApp");
        // The loading screen's text, printed as it changes.
        string shown = null;
        EngineLoop.RunUntil(() =>
        {
            LoadingManager loading = UnityEngine.Object.FindObjectOfType<LoadingManager>();
            if (loading != null && loading.InfoText.text != shown)
            {
                shown = loading.InfoText.text;
                Console.WriteLine("[Chargement] " + shown);
            }
            return app.MenuMgr != null && app.MenuMgr.lastInteractionTime != float.MaxValue;
        }, 100000);
        if (!RunUntilLoaded(app, 1))
        {
            Console.WriteLine("Loading did not end.");
        }
        // The loading screen slides away.
        EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectOfType<LoadingManager>() == null, 600);
        string line;
        while (!EngineLoop.QuitRequested && (line = Console.ReadLine()) != null)
        {
            Console.Write(Execute(line));
        }
    }

    // Creates the app object as the scene does, with the objects the scene hands to it.
    public static BaseApplication Launch(string appClass)
    {
        // A template's build ships its own settings, named after its app class (BrirelioApp: config/brirelio.json).
        string settings = System.IO.Path.Combine(Application.streamingAssetsPath, "config", appClass.Replace("App", "").ToLowerInvariant() + ".json");
        if (System.IO.File.Exists(settings))
        {
            Config.ChangeConfiguration(settings);
        }
        new GameObject("EventSystem").AddComponent<EventSystem>();
        GameObject hide3D = new GameObject("Hide3D");
        GameObject obj = new GameObject("App");
        obj.SetActive(false);
        BaseApplication app = (BaseApplication)obj.AddComponent(typeof(BaseApplication).Assembly.GetType(appClass, true));
        app.inactivityPrefabScreen = Resources.Load<GameObject>("InactivityScreen");
        app.inactivityHide3D = hide3D.AddComponent<Hide3D>();
        app.renderTexture3D = new RenderTexture(Screen.width, Screen.height, 24);
        obj.SetActive(true);
        return app;
    }

    // The last step of BaseApplication.Start sets the menu manager's last interaction time.
    public static bool RunUntilLoaded(BaseApplication app, int maxFrames = 100000)
    {
        return EngineLoop.RunUntil(() => app.MenuMgr != null && app.MenuMgr.lastInteractionTime != float.MaxValue, maxFrames);
    }

    public static string Execute(string line)
    {
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return "";
        }
        switch (words[0])
        {
            case "click":
                GameObject target = FindActive(words.Length > 1 ? words[1] : "");
                if (target == null)
                {
                    return "No active object at " + (words.Length > 1 ? words[1] : "") + "\n";
                }
                PointerEventData click = new PointerEventData(EventSystem.current) { position = target.transform.position };
                // A touch: pressed, released, then clicked, as Unity's input module sends them.
                ExecuteEvents.ExecuteHierarchy(target, click, ExecuteEvents.pointerDownHandler);
                ExecuteEvents.ExecuteHierarchy(target, click, ExecuteEvents.pointerUpHandler);
                ExecuteEvents.ExecuteHierarchy(target, click, ExecuteEvents.pointerClickHandler);
                EngineLoop.RunFrames(60);
                return "";
            case "touch":
                float[] xy = Numbers(words, 2);
                if (xy == null)
                {
                    return "touch <x> <y>\n";
                }
                Input.SetMouse(new Vector3(xy[0], xy[1], 0), true);
                EngineLoop.RunFrame();
                Input.SetMouse(new Vector3(xy[0], xy[1], 0), false);
                EngineLoop.RunFrames(60);
                return "";
            case "drag":
                float[] points = Numbers(words, 4);
                if (points == null)
                {
                    return "drag <x1> <y1> <x2> <y2>\n";
                }
                Drag(new Vector2(points[0], points[1]), new Vector2(points[2], points[3]));
                EngineLoop.RunFrames(60);
                return "";
            case "key":
                if (words.Length < 2 || !Enum.TryParse(words[1], out KeyCode key))
                {
                    return "key <KeyCode name>\n";
                }
                Input.SetKey(key, true);
                EngineLoop.RunFrame();
                Input.SetKey(key, false);
                EngineLoop.RunFrame();
                return "";
            case "wait":
                if (words.Length < 2 || !float.TryParse(words[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float seconds))
                {
                    return "wait <seconds>\n";
                }
                float end = Time.time + seconds;
                EngineLoop.RunUntil(() => Time.time >= end, int.MaxValue);
                return "";
            case "show":
                StringBuilder tree = new StringBuilder();
                foreach (Canvas canvas in UnityEngine.Object.FindObjectsOfType<Canvas>())
                {
                    if (canvas.transform.parent == null)
                    {
                        Show(canvas.transform, "", tree);
                    }
                }
                return tree.ToString();
            case "quit":
                Application.Quit();
                return "";
            default:
                return "Commands: click <object path>, touch <x> <y>, drag <x1> <y1> <x2> <y2>, key <KeyCode name>, wait <seconds>, show, quit\n";
        }
    }

    // The numbers after the command, or null when there are not that many.
    static float[] Numbers(string[] words, int count)
    {
        string[] parts = words.Length > 1 ? words[1].Split(' ', StringSplitOptions.RemoveEmptyEntries) : new string[0];
        float[] numbers = new float[count];
        for (int i = 0; i < count; i++)
        {
            if (parts.Length != count || !float.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out numbers[i]))
            {
                return null;
            }
        }
        return numbers;
    }

    // The active object at a path, as GameObject.Find gives it; a segment "Name#n" is the n-th active object of that
    // name among its parent's children (among the scene's objects for the first segment), "#1" the first.
    static GameObject FindActive(string path)
    {
        if (!path.Contains('#'))
        {
            return GameObject.Find(path);
        }
        IEnumerable<Transform> candidates = UnityEngine.Object.FindObjectsOfType<Transform>();
        Transform found = null;
        foreach (string segment in path.Split('/'))
        {
            int hash = segment.LastIndexOf('#');
            int n = 1;
            string name = hash >= 0 && int.TryParse(segment.Substring(hash + 1), out n) ? segment.Substring(0, hash) : segment;
            found = candidates.Where(t => t.name == name && t.gameObject.activeInHierarchy).Skip(n - 1).FirstOrDefault();
            if (found == null)
            {
                return null;
            }
            candidates = Enumerable.Range(0, found.childCount).Select(found.GetChild);
        }
        return found.gameObject;
    }

    // A finger down at one screen point, moved to the other over some frames and lifted, as Unity's input module sends
    // it: the mouse state that TouchManager reads, and the drag events to the UI object under the finger, if any.
    static void Drag(Vector2 from, Vector2 to)
    {
        const int steps = 10;
        List<RaycastResult> hits = new List<RaycastResult>();
        EventSystem.current.RaycastAll(new PointerEventData(EventSystem.current) { position = from }, hits);
        GameObject pressed = hits.Count > 0 ? hits[0].gameObject : null;
        GameObject dragged = ExecuteEvents.GetEventHandler<IDragHandler>(pressed);
        PointerEventData data = new PointerEventData(EventSystem.current) { position = from, pointerPress = pressed };
        Input.SetMouse(from, true);
        EngineLoop.RunFrame();
        ExecuteEvents.ExecuteHierarchy(pressed, data, ExecuteEvents.pointerDownHandler);
        ExecuteEvents.Execute(dragged, data, ExecuteEvents.beginDragHandler);
        for (int i = 1; i <= steps; i++)
        {
            Vector2 position = Vector2.Lerp(from, to, (float)i / steps);
            data.delta = position - data.position;
            data.position = position;
            Input.SetMouse(position, true);
            EngineLoop.RunFrame();
            ExecuteEvents.Execute(dragged, data, ExecuteEvents.dragHandler);
        }
        Input.SetMouse(to, false);
        EngineLoop.RunFrame();
        ExecuteEvents.ExecuteHierarchy(pressed, data, ExecuteEvents.pointerUpHandler);
        ExecuteEvents.Execute(dragged, data, ExecuteEvents.endDragHandler);
    }

    // The active UI tree, one object a line, with its texts and its buttons.
    static void Show(Transform tr, string indent, StringBuilder tree)
    {
        if (!tr.gameObject.activeInHierarchy)
        {
            return;
        }
        tree.Append(indent).Append(tr.name);
        Text text = tr.GetComponent<Text>();
        if (text != null && !string.IsNullOrEmpty(text.text))
        {
            tree.Append(" \"").Append(text.text.Replace("\n", "\\n")).Append('"');
        }
        TMPro.TextMeshProUGUI tmp = tr.GetComponent<TMPro.TextMeshProUGUI>();
        if (tmp != null && !string.IsNullOrEmpty(tmp.text))
        {
            tree.Append(" \"").Append(tmp.text.Replace("\n", "\\n")).Append('"');
        }
        if (tr.GetComponent<Button>() != null)
        {
            tree.Append(" [button]");
        }
        Toggle toggle = tr.GetComponent<Toggle>();
        if (toggle != null)
        {
            tree.Append(toggle.isOn ? " [x]" : " [ ]");
        }
        tree.Append('\n');
        for (int i = 0; i < tr.childCount; i++)
        {
            Show(tr.GetChild(i), indent + "  ", tree);
        }
    }
}
