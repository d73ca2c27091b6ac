// The TextMesh Pro example scene: one object with Benchmark03, whose font is a blank placeholder.
using System.Globalization;
using System.Linq;
using TMPro;
using TMPro.Examples;
using UnityEngine;

public class Benchmark03Scene : Scene
{
    public Benchmark03 benchmark;

    // Unloads the scene before, builds this one and runs a frame.
    public static Benchmark03Scene Load(int spawnType, int? numberOfNPC)
    {
        Engine.UnloadScene();
        var gameObject = new GameObject("Benchmark03");
        // The object stays inactive while the component is added and set up, so SpawnType,
        // NumberOfNPC and TheFont are in place before Benchmark03's Awake runs on SetActive(true).
        gameObject.SetActive(false);
        var scene = new Benchmark03Scene { benchmark = gameObject.AddComponent<Benchmark03>() };
        scene.benchmark.SpawnType = spawnType;
        // A null count keeps whatever NumberOfNPC the component starts with.
        scene.benchmark.NumberOfNPC = numberOfNPC ?? scene.benchmark.NumberOfNPC;
        scene.benchmark.TheFont = new Font { name = "placeholder font", material = new Material { name = "placeholder font material" } };
        gameObject.SetActive(true);
        // Wait rounds (1/60) × 60 to exactly one frame of 1/60 s, so Start has run before the
        // scene is returned.
        Wait(1f / FramesPerSecond);
        return scene;
    }

    public override string Show()
    {
        // Prints one line per TextMeshPro, then one per TextMesh; the invariant culture keeps the
        // decimal points the same under every system locale.
        return string.Concat(Object.FindObjectsOfType<TextMeshPro>().Select(text => string.Format(CultureInfo.InvariantCulture,
                "TextMeshPro \"{0}\" at {1}, size {2}, colour {3}, {4}\n", text.text, text.transform.position, text.fontSize, text.color, text.alignment))
            .Concat(Object.FindObjectsOfType<TextMesh>().Select(text => string.Format(CultureInfo.InvariantCulture,
                "TextMesh \"{0}\" at {1}, size {2}, colour {3}, {4}, font {5}, material {6}\n", text.text, text.transform.position, text.fontSize, text.color,
                text.anchor, text.font.name, text.GetComponent<Renderer>().sharedMaterial.name))));
    }
}
