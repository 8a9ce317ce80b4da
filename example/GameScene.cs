using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does Unity's part for the game: builds its one scene in code as a scene load would, and turns
/// typed commands into input and frames.
/// </summary>
public static class GameScene
{
    public const string Name = "Planet";
    public const string Usage = "commands: mouse X Y | click | key E | drag DX DY | scroll S | give N | take N | show | scene NAME | wait N";

    public static Player Player;
    public static LineRenderer Highlight;
    public static Slider[] Sliders;
    public static Transform Spinner;
    public static MockManager MockManager;
    public static SceneMover SceneMover;

    /// <summary>
    /// Reads the data asset, registers a blank prefab for each of its entities and the scene.
    /// </summary>
    public static void Register()
    {
        EntityRelationConfigScriptableObject asset = JsonSerializer.Deserialize<EntityRelationConfigScriptableObject>(
            File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data.json")),
            new JsonSerializerOptions { IncludeFields = true, Converters = { new JsonStringEnumConverter() } });
        foreach (EntitytScriptableObject entity in asset.entities)
        {
            GameObject prefab = new GameObject(entity.prefabName);
            prefab.AddComponent<Entity>().entitySO = entity;
            Resources.Register("Prefabs/" + entity.prefabName, prefab);
        }
        SceneManager.AddScene(Name, () => Build(asset));
    }

    private static void Build(EntityRelationConfigScriptableObject asset)
    {
        SetField(Add<Config>("Config"), "config", asset);

        Graph graph = Add<Graph>("Graph");
        Sliders = Enum.GetValues<EntityType>().Select(type => Add<Slider>(type.ToString())).ToArray();
        foreach (Slider slider in Sliders)
        {
            slider.gameObject.SetActive(false);
            typeof(Graph).GetField(slider.gameObject.name + "Slider").SetValue(graph, slider);
        }

        GameObject planet = new GameObject("Planet");
        planet.AddComponent<MeshCollider>().sharedMesh = Octahedron(2);
        planet.AddComponent<Planet>();

        Highlight = Add<LineRenderer>("Player");
        Player = Highlight.gameObject.AddComponent<Player>();
        Player.triangleLineRenderer = Highlight;

        Camera camera = Add<Camera>("Main Camera");
        camera.transform.position = new Vector3(0, 0, -5);
        CameraControl cameraControl = camera.gameObject.AddComponent<CameraControl>();
        SetField(cameraControl, "trackingTarget", planet.transform);
        SetField(cameraControl, "playerTransform", Player.transform);

        Spinner = Add<PermanentRotate>("Moon").transform;

        MockManager = Add<MockManager>("Canvas");
        SetField(MockManager, "reveals", Sliders.Select(slider => slider.gameObject).ToList());
        SceneMover = MockManager.gameObject.AddComponent<SceneMover>();
    }

    private static T Add<T>(string name) where T : Component, new() => new GameObject(name).AddComponent<T>();

    /// <summary>
    /// Sets a private [SerializeField] field, as a scene load does before Awake.
    /// </summary>
    public static void SetField(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>
    /// The placeholder planet: eight triangles on six shared vertices, the first on the top half.
    /// </summary>
    private static Mesh Octahedron(float radius) => new Mesh
    {
        vertices = new[] { new Vector3(0, radius, 0), new Vector3(radius, 0, 0), new Vector3(0, 0, radius),
            new Vector3(-radius, 0, 0), new Vector3(0, 0, -radius), new Vector3(0, -radius, 0) },
        triangles = new[] { 0, 1, 2, 0, 2, 3, 0, 3, 4, 0, 4, 1, 5, 2, 1, 5, 3, 2, 5, 4, 3, 5, 1, 4 }
    };

    /// <summary>
    /// Runs one typed command: sets its input or presses its button, then runs its frames. False for
    /// a line that is not a command, which runs no frame.
    /// </summary>
    public static bool Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float Number(int index) => float.Parse(words[index], CultureInfo.InvariantCulture);
        int Kind() => Enum.IsDefined((EntityType)(int)Number(1)) ? (int)Number(1) : throw new FormatException();
        int frames = 1;
        try
        {
            switch (words.FirstOrDefault() + " " + (words.Length - 1))
            {
                case "mouse 2": Input.mousePosition = new Vector3(Number(1), Number(2), 0); break;
                case "click 0": Input.mouseButtonsDown.Add(0); break;
                case "key 1": Input.keysDown.Add(Enum.Parse<KeyCode>(words[1])); break;
                case "drag 2":
                    Input.axes["Mouse X"] = Number(1);
                    Input.axes["Mouse Y"] = Number(2);
                    Input.mouseButtons.Add(1);
                    break;
                case "scroll 1": Input.axes["Mouse ScrollWheel"] = Number(1); break;
                case "give 1": Player.GiveEntity(Kind()); break;
                case "take 1": Player.TakeEntity(Kind()); break;
                case "show 0": MockManager.Show(); break;
                case "scene 1": SceneMover.MoveScene(words[1]); break;
                case "wait 1": frames = (int)Number(1); break;
                default: return false;
            }
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException)
        {
            return false;
        }
        for (int i = 0; i < frames; i++)
            Engine.Frame();
        return true;
    }

    /// <summary>
    /// What the screen shows: the frame, the player and its screen point, the highlighted triangle,
    /// the shown sliders, the field of view and the spinning object's angle.
    /// </summary>
    public static string ScreenLine()
    {
        Camera camera = Camera.main;
        string OnScreen(Vector3 point)
        {
            Vector3 screen = camera.WorldToScreenPoint(point);
            return FormattableString.Invariant($"({screen.x:F0}, {screen.y:F0})");
        }
        string highlight = Highlight.enabled ? string.Join(" ", Enumerable.Range(0, 3).Select(i => OnScreen(Highlight.GetPosition(i)))) : "none";
        string sliders = string.Join(" ", Sliders.Where(slider => slider.gameObject.activeSelf)
            .Select(slider => FormattableString.Invariant($"{slider.gameObject.name} {slider.value:F1}")));
        double spin = (Math.Atan2(-Spinner.right.z, Spinner.right.x) * 180 / Math.PI + 360) % 360;
        return FormattableString.Invariant($"frame {Time.frameCount} player {Player.transform.position} at {OnScreen(Player.transform.position)} highlight {highlight} sliders {(sliders == "" ? "hidden" : sliders)} fov {camera.fieldOfView:F1} spin {spin:F1}");
    }
}
