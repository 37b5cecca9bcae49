// The console player: stands in for the Unity player that would run the game. It sets up what the
// game's scene would hold, starts AppSingleton, runs frames and takes typed commands (README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Player
{
    /// <summary>UI units (screen pixels) to world units: the camera shows 10 units over 1280 pixels.</summary>
    private const float CanvasScale = 10f / 1280f;

    /// <summary>GameMain's row factors (KValue) for rows 1 to 12 of a wave.</summary>
    private static readonly float[] RowFactors = { 0.4f, 0.4f, 0.45f, 0.45f, 0.5f, 0.5f, 0.55f, 0.55f, 0.6f, 0.6f, 0.65f, 0.7f };

    public static bool Quit => Engine.quitRequested;

    public static void Main()
    {
        Console.OutputEncoding = Encoding.UTF8;
        Launch();
        // The start menu opens once the panels have loaded, a few frames after launch.
        Wait(0.5f);
        string line;
        while (!Quit && (line = Console.ReadLine()) != null)
        {
            Console.Write(Run(line));
        }
        Application.Quit();
    }

    /// <summary>A fresh scene, as the game's scene file would hold it, then AppSingleton.</summary>
    public static void Launch()
    {
        Engine.Reset();
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>().orthographicSize = 5f;
        camera.transform.position = new Vector3(0, 0, -10);

        var canvas = new GameObject("Canvas", false, true) { layer = LayerMask.NameToLayer("UI") };
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        canvas.transform.localScale = new Vector3(CanvasScale, CanvasScale, 1);
        canvas.AddComponent<Canvas>();
        new GameObject("EventSystem").AddComponent<EventSystem>();

        GameMain main = new GameObject("GameMain").AddComponent<GameMain>();
        foreach (string wall in new[] { "leftWall", "rightWall", "bottomWall", "topWall" })
        {
            var go = new GameObject(wall) { layer = LayerMask.NameToLayer("Wall") };
            go.transform.SetParent(main.transform);
            go.tag = wall == "bottomWall" ? "RecycleBorder" : "Untagged";
            SetField(main, wall, go.AddComponent<BoxCollider2D>());
        }
        var background = new GameObject("background");
        background.transform.SetParent(main.transform);
        SetField(main, "background", background.transform);
        SetField(main, "KValue", RowFactors);

        CreateCtr create = new GameObject("CreateCtr").AddComponent<CreateCtr>();
        SetField(create, "blockPrefabs", new[] { "Cube", "Circle", "Hexagon" }
            .Select(n => Resources.Load<GameObject>("Prefabs/Blocks/" + n).GetComponent<Block>()).ToArray());

        var arrow = new GameObject("ArrowLine");
        arrow.AddComponent<LineRenderer>();
        foreach (string child in new[] { "arrow_sprite", "refraction_sprite" })
        {
            var go = new GameObject(child);
            go.AddComponent<SpriteRenderer>();
            go.transform.SetParent(arrow.transform);
        }
        arrow.AddComponent<ArrowLine>();

        // The Android side sends its answers to the object named MIManager.
        new GameObject("MIManager").AddComponent<MIManager>();
        new GameObject("AppSingleton").AddComponent<AppSingleton>();
    }

    private static void SetField(object target, string name, object value)
    {
        target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    /// <summary>Runs one command and returns what it prints.</summary>
    public static string Run(string line)
    {
        string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0)
        {
            return "";
        }
        switch (w[0])
        {
            case "wait":
                Wait(float.Parse(w[1], CultureInfo.InvariantCulture));
                break;
            case "click":
                Click(w[1]);
                break;
            case "drag":
                float[] p = w.Skip(1).Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                Drag(new Vector3(p[0], p[1]), new Vector3(p[2], p[3]));
                break;
            case "key":
                Input.keysDown.Add(Enum.Parse<KeyCode>(w[1]));
                Engine.Frame();
                break;
            case "suspend":
                Engine.Suspend();
                break;
            case "show":
                return Show();
            case "quit":
                Application.Quit();
                break;
            default:
                Console.Error.WriteLine("Player: unknown command " + w[0]);
                break;
        }
        return "";
    }

    public static void Wait(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds * 60) && !Quit; i++)
        {
            Engine.Frame();
        }
    }

    /// <summary>Taps the topmost active Button or Toggle of that name: down, then up on the next frame.</summary>
    public static void Click(string name)
    {
        Selectable target = Canvas.DrawOrder<Selectable>().LastOrDefault(s => s.name == name);
        if (target == null)
        {
            Console.Error.WriteLine("Player: no active button or toggle named " + name);
            return;
        }
        Rect r = ((RectTransform)target.transform).WorldRect();
        Vector3 at = Camera.main.WorldToScreenPoint(new Vector3(r.x + r.width / 2, r.y + r.height / 2));
        Input.SetMouse(at, true);
        Engine.Frame();
        Input.SetMouse(at, false);
        // Unlike a tap in Unity, where the event system's raycast hands the click to the topmost
        // graphic under the pointer, here the control found by name gets onClick or its toggle
        // directly on the second frame, even if another graphic covers it; only its active and
        // interactable state is checked.
        Engine.BeforeUpdate = () =>
        {
            if (target != null && target.gameObject.activeInHierarchy && target.interactable)
            {
                if (target is Button button)
                {
                    button.onClick.Invoke();
                }
                else if (target is Toggle toggle)
                {
                    toggle.isOn = !toggle.isOn || toggle.group != null; // a grouped toggle that is on stays on
                }
            }
        };
        Engine.Frame();
    }

    /// <summary>Touches the screen at from, moves to to over several frames while held, releases.</summary>
    public static void Drag(Vector3 from, Vector3 to)
    {
        const int steps = 10;
        for (int i = 0; i <= steps; i++)
        {
            Input.SetMouse(Vector3.Lerp(from, to, (float)i / steps), true);
            Engine.Frame();
        }
        Input.SetMouse(to, false);
        Engine.Frame();
    }

    /// <summary>What the screen shows: open panels topmost first, their texts, buttons and images, then the field.</summary>
    public static string Show()
    {
        var sb = new StringBuilder();
        Transform canvas = Engine.Active<Canvas>().First().transform;
        foreach (Transform panel in canvas.children.Where(t => t.gameObject.activeInHierarchy).Reverse())
        {
            sb.Append("panel ").Append(panel.name.Replace("(Clone)", "")).Append('\n');
            ShowChildren(panel, sb);
        }
        Transform rows = MonoSingleton<CreateCtr>.Instance.transform;
        foreach (Transform row in rows.children.Where(t => t.gameObject.activeInHierarchy).OrderByDescending(t => t.position.y))
        {
            sb.Append("row ").Append(row.name).Append(" y=").Append(row.position.y.ToString("F2", CultureInfo.InvariantCulture)).Append(':');
            foreach (Block b in row.children.Select(t => t.GetComponent<Block>()).Where(b => b != null).OrderBy(b => b.transform.position.x))
            {
                sb.Append(' ').Append(b._bt == BlockType2.Boss ? "BOSS " : "").Append(b.Count);
                sb.Append(b._st == SpecialType.buff ? "[" + b._buff + "]" : b._st == SpecialType.none ? "" : "[" + b._st + "]");
            }
            sb.Append('\n');
        }
        List<GameObject> balls = MonoSingleton<GameMain>.Instance.ballList.Where(b => b != null).ToList();
        if (balls.Count > 0)
        {
            sb.Append("balls ").Append(balls.Count).Append(':');
            balls.ForEach(b => sb.Append(' ').Append(((Vector2)b.transform.position).ToString()));
            sb.Append('\n');
        }
        return sb.ToString();
    }

    private static void ShowChildren(Transform parent, StringBuilder sb)
    {
        foreach (Transform t in parent.children.Where(c => c.gameObject.activeInHierarchy))
        {
            GameObject go = t.gameObject;
            Image image = go.GetComponent<Image>();
            string sprite = image != null && image.enabled && image.sprite != null ? " sprite=" + image.sprite.name : "";
            if (go.GetComponent<Text>() is Text text && text.enabled)
            {
                sb.Append("  ").Append(go.name).Append(": ").Append(text.text).Append('\n');
            }
            if (go.GetComponent<Selectable>() is Selectable s)
            {
                sb.Append("  [").Append(go.name).Append(']');
                sb.Append(s is Toggle toggle ? (toggle.isOn ? " on" : " off") : "");
                sb.Append(s.interactable ? "" : " (not interactable)");
                sb.Append(image != null && image.material != null ? " (greyed)" : "").Append(sprite).Append('\n');
            }
            else if (image != null && image.enabled)
            {
                sb.Append("  <").Append(go.name).Append('>').Append(sprite).Append('\n');
            }
            ShowChildren(t, sb);
        }
    }
}
