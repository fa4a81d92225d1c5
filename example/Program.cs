// The start: builds the scenes "Main lighting" and "Testing" on the engine stand-in, as the engine's
// scene files would, and plays the player's controller from standard input, one action a line.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VRTK;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public static class Program
{
    public static void Main(string[] args) => Play(args.Length > 0 ? args[0] : "Main lighting", Console.In);

    public static void Play(string scene, TextReader input)
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        SceneManager.Register("Main lighting", MainLighting);
        SceneManager.Register("Testing", Testing);
        Random.InitState(1);
        Frames.Begin(scene);
        VRTK_InteractableObject held = null;
        for (string line; (line = input.ReadLine()) != null;)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            try
            {
                switch (words[0])
                {
                    case "wait":
                        Frames.Run(float.Parse(words[1]));
                        Report();
                        break;
                    case "key":
                        Input.Press(Enum.Parse<KeyCode>(words[1]));
                        break;
                    case "grab":
                        held?.Release();
                        held = Object.FindObjectsOfType<VRTK_InteractableObject>()
                            .FirstOrDefault(o => o.gameObject.name == words[1] && o.Grab(Camera.main?.gameObject));
                        if (held == null) Console.WriteLine($"nothing named {words[1]} can be grabbed");
                        break;
                    case "move":
                        held.transform.position = Read(words);
                        break;
                    case "turn":
                        held.transform.rotation = Quaternion.Euler(Read(words));
                        break;
                    case "release":
                        held.Release();
                        held = null;
                        break;
                    case "where":
                        foreach (var t in Object.FindObjectsOfType<Transform>().Where(t => t.gameObject.name == words[1]))
                        {
                            Console.WriteLine($"{words[1]} at {t.position} rotation {t.rotation.eulerAngles} scale {t.lossyScale}");
                        }
                        break;
                    default:
                        throw new FormatException();
                }
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is NullReferenceException || e is ArgumentException)
            {
                Console.WriteLine($"cannot do \"{line}\"");
            }
        }
    }

    static Vector3 Read(string[] words) => new Vector3(float.Parse(words[1]), float.Parse(words[2]), float.Parse(words[3]));

    /// <summary>What the player would see: the HUD and each plant's bars.</summary>
    static void Report()
    {
        var hud = Object.FindObjectOfType<ResourcesCenter>();
        Console.WriteLine($"time {Time.time:F2}" + (hud == null ? "" : $" oxygen {hud.oxygenCounter.text} creatures {hud.spiritsCounter.text}"
            + (hud.gameOverScreen.activeSelf ? " GAME OVER" : "")));
        foreach (var plant in Object.FindObjectsOfType<PlantController>())
        {
            var ui = plant.GetComponent<PlantUIController>();
            Console.WriteLine($"plant {plant.currentLevel.name} water {ui.waterFill.fillAmount:F2} xp {ui.xpFill.fillAmount:F2}"
                + $" picture {ui.plantImage.sprite?.name ?? "none"} bars:"
                + (ui.waterFill.gameObject.activeInHierarchy ? " water" : "") + (ui.xpFill.gameObject.activeInHierarchy ? " xp" : ""));
        }
    }

    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
    {
        var g = new GameObject(name);
        g.transform.SetParent(parent);
        g.transform.localPosition = new Vector3(x, y, z);
        return g;
    }

    /// <summary>A prefab is an inactive object that the scene holds.</summary>
    static GameObject Prefab(string name)
    {
        var g = Make(name);
        g.SetActive(false);
        return g;
    }

    /// <summary>Sets a field as the engine's scene loader does, private [SerializeField] ones included.</summary>
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

    static BoxCollider Box(GameObject g, Vector3 center, Vector3 size, bool trigger)
    {
        var box = g.AddComponent<BoxCollider>();
        box.center = center;
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    static PlantData.LevelData Level(string name, float xp, float water, float oxygen, float maxWater, int housing) => new PlantData.LevelData
    {
        name = name,
        experienceRequiredToUpgrade = xp,
        resources = new[]
        {
            new PlantData.PlantResource { type = PlantData.ResourceType.Water, amount = water },
            new PlantData.PlantResource { type = PlantData.ResourceType.Oxygen, amount = oxygen },
        },
        maxAmountOfWater = maxWater,
        numberOfHousing = housing,
        spriteName = name.ToLowerInvariant(),
    };

    static void MainLighting()
    {
        LayerMask.Declare("Ground", 8);
        Make("Main Camera", null, 0, 1.6f, -2).AddComponent<Camera>();

        var ground = Make("Ground Plane");
        ground.layer = LayerMask.NameToLayer("Ground");
        Box(ground, new Vector3(0, -0.5f, 0), new Vector3(20, 1, 20), false);
        NavMesh.Bake(new[] { new Vector3(-10, 0, -10), new Vector3(-10, 0, 10), new Vector3(10, 0, 10), new Vector3(10, 0, -10) },
            new[] { 0, 1, 2, 0, 2, 3 });

        Make("TickCounter").AddComponent<TickCounter>();

        var creature = Prefab("LivingCreature");
        var living = creature.AddComponent<LivingCreature>();
        living.animator_ = creature.AddComponent<Animator>();
        living.navMeshAgent_ = creature.AddComponent<NavMeshAgent>();
        living.interactableObj = creature.AddComponent<VRTK_InteractableObject>();
        living.collider_ = Box(creature, new Vector3(0, 0.25f, 0), new Vector3(0.4f, 0.5f, 0.4f), true);
        creature.AddComponent<Rigidbody>();
        living.model = Make("Model", creature.transform);

        var resources = Make("ResourcesCenter").AddComponent<ResourcesCenter>();
        var hud = Make("HUD", resources.transform);
        hud.AddComponent<PositionInFrontOfTheUser>();
        resources.uiNode = hud.transform;
        resources.oxygenCounter = Make("Oxygen", hud.transform).AddComponent<Text>();
        resources.spiritsCounter = Make("Creatures", hud.transform).AddComponent<Text>();
        resources.gameOverScreen = Make("Game Over", hud.transform);
        resources.gameOverScreen.SetActive(false);
        Set(resources, "livingCreaturePrefab", living);

        // One watered plant reaches the second level after 5 ticks and the third after 5 more.
        var data = ScriptableObject.CreateInstance<PlantData>();
        data.levels = new[] { Level("Seedling", 5, -0.1f, 2, 4, 1), Level("Sapling", 5, -0.1f, 3, 5, 2), Level("Tree", 10, -0.1f, 5, 6, 3) };

        var plant = Prefab("Plant");
        var controller = plant.AddComponent<PlantController>();
        var rig = Make("Rig", plant.transform);
        Set(controller, "plantRig_", rig);
        Set(controller, "plantData", data);
        Set(controller, "plantAnimator", plant.AddComponent<Animator>());
        var ui = plant.AddComponent<PlantUIController>();
        ui.uiReferencePoint = Make("UIReference", rig.transform, 0, 1, 0);
        ui.uiContainer = Make("UI", plant.transform);
        ui.uiContainer.AddComponent<LookAtPlayer>();
        ui.uiParentNode = Make("Bars", ui.uiContainer.transform);
        ui.waterFill = Make("Water", ui.uiParentNode.transform).AddComponent<Image>();
        ui.xpNode = Make("XP", ui.uiParentNode.transform);
        ui.xpFill = ui.xpNode.AddComponent<Image>();
        ui.plantImage = Make("Picture", ui.uiParentNode.transform).AddComponent<Image>();
        ui.plantImage.sprite = Resources.Load<Sprite>(data.levels[0].spriteName);

        var seed = Prefab("Seed");
        var seedScript = seed.AddComponent<Seed>();
        Set(seedScript, "plantPrefab_", controller);
        Set(seedScript, "interactableObject_", seed.AddComponent<VRTK_InteractableObject>());
        Set(seedScript, "seedVisual_", Make("Visual", seed.transform));
        Box(seed, Vector3.zero, new Vector3(0.2f, 1, 0.2f), true);
        var checker = Make("PlacementChecker", seed.transform);
        var marker = checker.AddComponent<Renderer>();
        marker.enabled = false;
        var checkerScript = checker.AddComponent<SeedPlacementChecker>();
        Set(checkerScript, "renderer_", marker);
        Box(checker, Vector3.zero, new Vector3(1, 0.2f, 1), true);
        Set(seedScript, "placementChecker_", checkerScript);

        Set(Make("SeedSpawner", null, 0, 1.5f, 0).AddComponent<SeedSpawner>(), "seedPrefab_", seedScript);

        var hole = Make("WateringHole", null, 3, 0, -1);
        hole.AddComponent<WateringHole>();
        Box(hole, new Vector3(0, 0.5f, 0), Vector3.one, true);

        var drop = Prefab("WaterUnit");
        var water = drop.AddComponent<WaterUnit>();
        drop.AddComponent<Rigidbody>();
        Box(drop, Vector3.zero, new Vector3(0.1f, 0.1f, 0.1f), true);

        var can = Make("WateringCan", null, 1, 0, -1);
        var canScript = can.AddComponent<WateringCan>();
        Set(canScript, "maximumWaterAmount_", 5f);
        Set(canScript, "waterUnitPrefab_", water);
        Set(canScript, "waterSpout_", Make("Spout", can.transform, 0, 0.2f, 0).transform);
        Box(can, new Vector3(0, 0.15f, 0), new Vector3(0.3f, 0.3f, 0.3f), false);
        can.AddComponent<Rigidbody>();
        can.AddComponent<VRTK_InteractableObject>();
    }

    static void Testing()
    {
        Make("Sphere1");
        Make("Rolling").AddComponent<TestingRigidbodyCS>();
    }
}
