// The cockpit scene, built in code from the game's classes as a scene file would set them, with
// blank placeholder clips, sprites and materials; and the player's commands on it.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the objects that Build creates and that Show and the commands read; sliders and buttons
/// are looked up by the names that the slider and click commands take.
/// </summary>
public class CockpitScene : Scene
{
    public GameUtils utils;
    public Camera camera;
    public Transform cockpit;
    public TransformSnap snapped;
    public StoryManager story;
    public UIManager ui;
    public MapParametersManager map;
    public MapParameterControllerColor color;
    public MapParameterControllerColorButtons lights;
    public MapParameterControllerRange range;
    public MapParameterControllerSprite sprite;
    public StarsManager stars;
    public Star finalPlanet;
    public readonly Dictionary<string, Slider> sliders = new Dictionary<string, Slider>();
    public readonly Dictionary<string, Button> buttons = new Dictionary<string, Button>();

    /// <summary>
    /// Builds a new array on each call; its order (color, lights, range, sprite) is the order of
    /// the lines Show prints.
    /// </summary>
    public MapParameterController[] controllers => new MapParameterController[] { color, lights, range, sprite };

    // Unloads the scene before, builds this one inactive, then activates it (Awake; Start comes
    // with the first frame).
    public static CockpitScene Load()
    {
        Engine.UnloadScene();
        // Sets a 1280 × 720 screen with the mouse at its centre, (640, 360), before any component
        // of this scene wakes.
        Screen.width = 1280;
        Screen.height = 720;
        Input.mousePosition = new Vector3(640f, 360f, 0f);
        var root = new GameObject("Cockpit scene");
        // Build runs while the root is inactive, so each component's fields are filled in before
        // its Awake. The controllers' Awake methods read their sliders, buttons and sprites, which
        // Build only assigns after AddComponent.
        root.SetActive(false);
        var scene = new CockpitScene();
        scene.Build(root.transform);
        root.SetActive(true);
        return scene;
    }

    void Build(Transform root)
    {
        // GameUtils and its materials come first because Lamp and Controller read
        // utils.lightOffMaterial and utils.lightGreenMaterial.
        utils = Add<GameUtils>("GameUtils", root);
        utils.lightGreenMaterial = new Material { name = "green" };
        utils.lightOrangeMaterial = new Material { name = "orange" };
        utils.lightRedMaterial = new Material { name = "red" };
        utils.lightOffMaterial = new Material { name = "off" };

        camera = Add<Camera>("Main Camera", root);
        camera.gameObject.tag = "MainCamera";
        camera.gameObject.AddComponent<EnableCameraDepthInForward>();
        // The cockpit is a child of the camera, 1 below it and 2 in front of it in the camera's
        // local space, so it moves with the camera.
        cockpit = Node("Cockpit", camera.transform);
        cockpit.localPosition = new Vector3(0f, -1f, 2f);
        camera.gameObject.AddComponent<CameraManager>().cockpit = cockpit;
        snapped = Add<TransformSnap>("Snapped", root);
        snapped.refTransfm = cockpit;

        story = Add<StoryManager>("StoryManager", root);
        story.computerClipAcquiring = Clip("acquiring");
        story.computerClipAcquired = Clip("acquired");
        story.computerClipFailure = Clip("failure");
        story.paulClips = Enumerable.Range(1, 8).Select(i => Clip("paul " + i)).ToArray();
        story.jumpButtonEnabledClip = Clip("jump button enabled");
        story.jumpClip = Clip("jump");

        ui = Add<UIManager>("UIManager", root);
        ui.jumpLights = new[] { Lamp("jump light left", ui.transform), Lamp("jump light right", ui.transform) };
        ui.jumpLightsLights = ui.jumpLights.Select(jumpLight => Node("light", jumpLight.transform).gameObject).ToArray();
        ui.remainingJumpsLabel = Add<TextMeshProUGUI>("remaining jumps", ui.transform);
        ui.credits = Node("credits", ui.transform);
        Button("jump", ui.transform, ui.OnJumpButton);

        map = Add<MapParametersManager>("MapParametersManager", root);
        // Each quad gets its own material, so the player and target values stay apart; Parameter
        // reads them back for Show.
        map.playerQuad = Add<MeshRenderer>("player quad", map.transform);
        map.playerQuad.material = new Material { name = "player" };
        map.resultQuad = Add<MeshRenderer>("result quad", map.transform);
        map.resultQuad.material = new Material { name = "result" };

        // The second argument is the shader parameter the controller writes and Show's map lines
        // read back. The slider names "red", "green" and "blue" are the ones the slider command
        // takes.
        color = Controller<MapParameterControllerColor>("color", "_Color");
        color.previewImage = Add<Image>("preview", color.transform);
        color.rSlider = Slider("red", color.transform);
        color.gSlider = Slider("green", color.transform);
        color.bSlider = Slider("blue", color.transform);

        lights = Controller<MapParameterControllerColorButtons>("lights", "_Lights");
        lights.previewImage = Add<Image>("preview", lights.transform);
        // Buttons r, g and b call the controller's toggles directly; their lamps start with the
        // off material from Lamp.
        lights.rButton = Button("r", lights.transform, lights.OnRButton);
        lights.gButton = Button("g", lights.transform, lights.OnGButton);
        lights.bButton = Button("b", lights.transform, lights.OnBButton);
        lights.rMeshRenderer = Lamp("r lamp", lights.transform);
        lights.gMeshRenderer = Lamp("g lamp", lights.transform);
        lights.bMeshRenderer = Lamp("b lamp", lights.transform);

        // With min 0, max 1 and 5 steps, the slider runs over the whole numbers 0 to 4, so slider
        // 2 gives 0.5 and slider 4 gives 1.
        range = Controller<MapParameterControllerRange>("range", "_Zoom");
        range.minValue = 0f;
        range.maxvalue = 1f;
        range.stepsAmount = 5;
        // The slider is only registered, not stored: MapParameterControllerRange finds it with
        // GetComponentInChildren in its Awake.
        Slider("range", range.transform);

        sprite = Controller<MapParameterControllerSprite>("sprite", "_Pattern");
        // Four sprites give slider positions 0 to 3. Each texture shares its sprite's name, which
        // is what Show prints for the pattern parameter.
        sprite.sprites = new[] { "circle", "square", "triangle", "spiral" }
            .Select(name => new Sprite { name = name, texture = new Texture2D { name = name } }).ToArray();
        Slider("sprite", sprite.transform);

        stars = Add<StarsManager>("StarsManager", root);
        Star model = Add<Star>("star", stars.transform);
        Add<ParticleSystem>("particles", model.transform);
        stars.starModel = model.gameObject;
        finalPlanet = Add<Star>("final planet", root);
        finalPlanet.transform.localScale = Vector3.zero;
        finalPlanet.clouds = Node("clouds", finalPlanet.transform);
        stars.finalPlanet = finalPlanet;
    }

    /// <summary>
    /// Sets up the parts every controller shares: its shader parameter, a validity lamp that starts
    /// off, a MAN/AUTO label showing a green "AUTO", and a power module whose bar mesh sits under
    /// its own "bar" node.
    /// </summary>
    T Controller<T>(string name, string shaderParameterName) where T : MapParameterController, new()
    {
        T controller = Add<T>(name, map.transform);
        controller.shaderParameterName = shaderParameterName;
        controller.validityLight = Lamp("validity light", controller.transform);
        controller.manualButtonLabel = Add<TextMeshProUGUI>("MAN/AUTO", controller.transform);
        controller.manualButtonLabel.text = "AUTO";
        controller.manualButtonLabel.color = Color.green;
        controller.powerModule = Add<PowerModule>("power", controller.transform);
        controller.powerModule.barForegroundMesh = Add<MeshRenderer>("bar mesh", Node("bar", controller.powerModule.transform));
        controller.powerModule.barForegroundMesh.material = utils.lightGreenMaterial;
        return controller;
    }

    /// <summary>
    /// SetParent keeps world placement by default. The new object starts at the origin with unit
    /// scale, so its local values are set relative to the parent.
    /// </summary>
    static Transform Node(string name, Transform parent)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.SetParent(parent);
        return gameObject.transform;
    }

    static T Add<T>(string name, Transform parent) where T : Component, new()
    {
        return Node(name, parent).gameObject.AddComponent<T>();
    }

    MeshRenderer Lamp(string name, Transform parent)
    {
        MeshRenderer lamp = Add<MeshRenderer>(name, parent);
        lamp.material = utils.lightOffMaterial;
        return lamp;
    }

    /// <summary>
    /// Stores the slider under its name, replacing any earlier entry of the same name, and returns
    /// it.
    /// </summary>
    Slider Slider(string name, Transform parent)
    {
        return sliders[name] = Add<Slider>(name, parent);
    }

    /// <summary>
    /// Works like Slider for buttons; onClick gets the handler as a listener, which Click later
    /// invokes.
    /// </summary>
    Button Button(string name, Transform parent, UnityEngine.Events.UnityAction onClick)
    {
        Button button = buttons[name] = Add<Button>(name, parent);
        button.onClick.AddListener(onClick);
        return button;
    }

    // A silent placeholder, three seconds long.
    static AudioClip Clip(string name)
    {
        // 132300 samples at 44100 Hz in one channel make the three seconds.
        return AudioClip.Create(name, 3 * 44100, 1, 44100, false);
    }

    // Drags the slider as a user would; false when it is not interactable.
    public bool DragSlider(string name, float value)
    {
        // The lookup throws KeyNotFoundException for an unknown name, so Command checks
        // ContainsKey before calling.
        if (!sliders[name].interactable)
        {
            return false;
        }
        // Setting value goes through the slider itself, so listeners such as the controllers'
        // OnValueChanged react as they would to a drag.
        sliders[name].value = value;
        return true;
    }

    // Clicks the button as a user would; false when it is not interactable.
    public bool Click(string name)
    {
        if (!buttons[name].interactable)
        {
            return false;
        }
        buttons[name].onClick.Invoke();
        return true;
    }

    protected override bool Command(string[] words)
    {
        // Number accepts only finite invariant-culture floats. "mouse 640 360" moves the mouse,
        // while "mouse 1,5 2" or "mouse NaN 0" falls through to false.
        if (words.Length == 3 && words[0] == "mouse" && Number(words[1], out float x) && Number(words[2], out float y))
        {
            Input.mousePosition = new Vector3(x, y, 0f);
        }
        else if (words.Length == 3 && words[0] == "slider" && sliders.ContainsKey(words[1]) && Number(words[2], out float value))
        {
            // A known slider that is locked still counts as a handled command: a message is
            // printed instead of the help text.
            if (!DragSlider(words[1], value))
            {
                System.Console.WriteLine("slider " + words[1] + " is not interactable");
            }
        }
        else if (words.Length == 2 && words[0] == "click" && buttons.ContainsKey(words[1]))
        {
            if (!Click(words[1]))
            {
                System.Console.WriteLine("button " + words[1] + " is not interactable");
            }
        }
        else
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Prints the jump label, the jump lamp materials, one line per controller, one map line per
    /// controller, then the camera and object placements.
    /// </summary>
    public override string Show()
    {
        var text = new StringBuilder();
        text.AppendLine(ui.remainingJumpsLabel.text);
        text.AppendLine("jump lights: " + string.Join(", ", ui.jumpLights.Select(jumpLight => jumpLight.material.name)));
        foreach (MapParameterController controller in controllers)
        {
            text.Append(controller.name + ": " + controller.manualButtonLabel.text + " in " + ColorName(controller.manualButtonLabel.color));
            text.Append(", bar " + controller.powerModule.barForegroundMesh.transform.parent.localScale + " " + controller.powerModule.barForegroundMesh.material.name);
            text.Append(", validity " + controller.validityLight.material.name + ",");
            // GetComponentsInChildren finds the sliders and buttons under each controller, so the
            // color line lists three sliders and the lights line lists three buttons.
            foreach (Slider slider in controller.GetComponentsInChildren<Slider>())
            {
                text.Append(" slider " + slider.name + " " + slider.value + (slider.interactable ? "" : " (locked)"));
            }
            foreach (Button button in controller.GetComponentsInChildren<Button>())
            {
                text.Append(" button " + button.name + (button.interactable ? "" : " (locked)"));
            }
            if (controller == lights)
            {
                text.Append(" lamps " + lights.rMeshRenderer.material.name + " " + lights.gMeshRenderer.material.name + " " + lights.bMeshRenderer.material.name);
            }
            text.AppendLine();
        }
        foreach (MapParameterController controller in controllers)
        {
            text.AppendLine("map " + controller.shaderParameterName + ": player " + Parameter(map.playerQuad.material, controller) + ", target " + Parameter(map.resultQuad.material, controller));
        }
        text.AppendLine("camera rotation " + camera.transform.rotation.eulerAngles + ", depth texture " + camera.depthTextureMode + ", cockpit " + cockpit.position
            + ", snapped " + snapped.transform.position + ", final planet scale " + finalPlanet.transform.localScale + ", credits " + ui.credits.localPosition);
        return text.ToString();
    }

    /// <summary>
    /// Color has no Equals override, so the struct's default field-by-field comparison needs an
    /// exact match. (0, 1, 0, 1) prints "green"; any other value prints its RGBA text.
    /// </summary>
    static string ColorName(Color value)
    {
        return value.Equals(Color.red) ? "red" : value.Equals(Color.green) ? "green" : value.ToString();
    }

    static string Parameter(Material material, MapParameterController controller)
    {
        string name = controller.shaderParameterName;
        // Gives "-" when the material reports no property of that name.
        if (!material.HasProperty(name))
        {
            return "-";
        }
        // Picks the getter by controller type: a float for the range controller, a texture's name
        // for the sprite one, and a colour for any other.
        return controller is MapParameterControllerRange ? material.GetFloat(name).ToString(System.Globalization.CultureInfo.InvariantCulture)
            : controller is MapParameterControllerSprite ? material.GetTexture(name).name
            : material.GetColor(name).ToString();
    }
}
