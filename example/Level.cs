// The host's part that a Unity scene would hold: the level's objects, built in code, with the fields that the inspector would fill.
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;

/// <summary>
/// Constructing a Level clears whatever scene came before, so only the latest Level's objects take
/// part in frames. Every field is filled here once and read later by the console driver and the
/// tests.
/// </summary>
public class Level
{
    public readonly GlobalVariables globals;
    public readonly Text widget;
    public readonly Image fearBar;
    public readonly Player player;
    public readonly AmbientOcclusion occlusion;
    public readonly ChromaticAberration aberration;
    public readonly PlayerCamera camera;
    public readonly Transform itemPlace;
    public readonly Object item;
    /// <summary>
    /// The item starts with usualMaterial. The tests tell a held item from a loose one by which of
    /// these two instances its renderer holds, so each must stay a separate object.
    /// </summary>
    public readonly Material handMaterial = new Material(), usualMaterial = new Material();
    public readonly Shelf shelf;
    /// <summary>
    /// Five switches, matching the five entries of globals.switches set below. The tests treat
    /// globals.switches[i] and switches[i] as the same switch, so both counts must change together.
    /// </summary>
    public readonly Switch[] switches = new Switch[5];
    public readonly Material greenMaterial = new Material(), redMaterial = new Material();
    public readonly Cupboard cupboard;
    public readonly Animatronic monster;
    public readonly NavMeshAgent agent;

    /// <summary>Starts a fresh scene and builds the level in it.</summary>
    public Level()
    {
        // This must come first, because every GameObject created below joins the loop's object
        // list, and without the reset the objects of an earlier Level would keep running. No
        // script's Start runs until the first frame, so every field set below is in place before
        // any script runs.
        PlayerLoop.NewScene();
        // The GlobalVariables object sits at the origin with no parent. Its transform is reused
        // below as the camera's first held item.
        var globalsObject = Place("GlobalVariables", null, 0, 0, 0);
        globals = globalsObject.AddComponent<GlobalVariables>();
        globals.switches = new[] { true, true, true, true, true };
        globals.sensitivity = 2;
        globals.lightBreakMin = 3;
        globals.lightBreakMax = 5;
        // widgetText and fearProgressBar are private, so Serialize sets them by reflection. The
        // assignment inside the call keeps the same Text instance in widget, so the driver reads
        // what the script writes.
        Serialize(globals, "widgetText", widget = Place("FpsText", null, 0, 0, 0).AddComponent<Text>());
        Serialize(globals, "fearProgressBar", fearBar = Place("FearBar", null, 0, 0, 0).AddComponent<Image>());

        var body = Place("Player", null, 0, 0, -8);
        body.AddComponent<CharacterController>();
        player = body.AddComponent<Player>();
        player.globalVariables = globals;
        player.speed = 4;
        player.sprintSpeed = 8;
        player.postProcessVolume = body.AddComponent<PostProcessVolume>();
        player.postProcessVolume.profile = new PostProcessProfile();
        // The settings are kept here as well as in the profile, so the tests read the same
        // AmbientOcclusion and ChromaticAberration instances that TryGetSettings hands to the game
        // scripts.
        occlusion = player.postProcessVolume.profile.AddSettings<AmbientOcclusion>();
        aberration = player.postProcessVolume.profile.AddSettings<ChromaticAberration>();
        // The camera rides 0.61 above the body's origin, and as a child it moves and turns with
        // the body.
        var head = Place("Camera", body.transform, 0, 0.61f, 0);
        player.flashLight = Place("Flashlight", head.transform, 0, 0, 0).AddComponent<Light>();
        // ItemPlace is a child of the camera, half a unit right, 0.3 down and one ahead in the
        // camera's frame, so it follows every look.
        itemPlace = Place("ItemPlace", head.transform, 0.5f, -0.3f, 1).transform;
        camera = head.AddComponent<PlayerCamera>();
        camera.globalVariables = globals;
        camera.player = body.transform;
        camera.itemPlace = itemPlace;
        // This starts on the GlobalVariables transform rather than the item's. Program.Print
        // counts the item as held only while this is the item's own transform.
        camera.item = globalsObject.transform;

        // The item lies at (2, 1, -4), four units ahead of the player's start at z -8 and two to
        // the right.
        var itemObject = Place("Item", null, 2, 1, -4);
        itemObject.AddComponent<Rigidbody>();
        itemObject.AddComponent<Collider>();
        itemObject.AddComponent<MeshRenderer>().material = usualMaterial;
        item = itemObject.AddComponent<Object>();
        item.globalVariables = globals;
        item.itemPlace = itemPlace;
        item.playerCamera = camera;
        item.handMaterial = handMaterial;
        item.usualMaterial = usualMaterial;
        item.typeOfObject = Object.TypeOfObject.RUBISH;

        // The shelf stands at (-3, 1, -4). The tests expect a click to slide it to z -6 and a
        // second click to bring it back to -4.
        var shelfObject = Place("Shelf", null, -3, 1, -4);
        shelfObject.AddComponent<Collider>();
        shelf = shelfObject.AddComponent<Shelf>();
        shelf.globalVariables = globals;
        shelf.player = body.transform;

        for (var i = 0; i < switches.Length; i++)
        {
            // x is 2i - 4, so the five switches stand at x -4, -2, 0, 2 and 4, two units up and at
            // z -12, four units behind the player's start.
            var switchObject = Place("Switch" + (i + 1), null, 2 * i - 4, 2, -12);
            switchObject.AddComponent<Collider>();
            // The button starts green and switchTr points at it, so the tests read the button's
            // renderer rather than the switch's.
            var button = Place("Button", switchObject.transform, 0, 1, -0.75f);
            button.AddComponent<MeshRenderer>().material = greenMaterial;
            switches[i] = switchObject.AddComponent<Switch>();
            switches[i].number = i + 1;
            switches[i].greenMaterial = greenMaterial;
            switches[i].redMaterial = redMaterial;
            switches[i].switchTr = button.transform;
            switches[i].player = body.transform;
            switches[i].globalVariables = globals;
        }

        // The cupboard's box is 2 by 4 by 2 around (5, 0, 2).
        var cupboardObject = Place("Cupboard", null, 5, 0, 2);
        cupboardObject.AddComponent<Collider>().size = new Vector3(2, 4, 2);
        cupboard = cupboardObject.AddComponent<Cupboard>();
        cupboard.globalVariables = globals;
        cupboard.door1 = Place("Door1", cupboardObject.transform, 0.5f, 1, -1).transform;
        cupboard.door2 = Place("Door2", cupboardObject.transform, -0.5f, 1, -1).transform;
        cupboard.cupboard = cupboardObject.transform;
        cupboard.player = body.transform;
        // The trigger sits at (5, 1, 0) in the world, a 3 by 4 by 2 box spanning x 3.5 to 6.5 and
        // z -1 to 1. The cupboard's own box is 2 apart in z with a half-size sum of 2, so it only
        // touches the trigger, and the strict overlap test keeps OnTriggerStay from reaching it.
        var trigger = Place("CupboardTrigger", cupboardObject.transform, 0, 1, -2).AddComponent<Collider>();
        trigger.isTrigger = true;
        trigger.size = new Vector3(3, 4, 2);

        // The wall cuts the monster's eye lines until its patrol takes it past the wall's end, at x 27.
        var monsterObject = Place("Monster", null, 20, 0, 20);
        // The tests read this agent's speed and destination to tell patrol from chase.
        agent = monsterObject.AddComponent<NavMeshAgent>();
        monster = monsterObject.AddComponent<Animatronic>();
        // The three waypoints lie on the line z 20 at x 40, 45 and 50, all past the monster's
        // start at x 20.
        monster.destinations = new[] { Place("Waypoint1", null, 40, 0, 20).transform, Place("Waypoint2", null, 45, 0, 20).transform, Place("Waypoint3", null, 50, 0, 20).transform };
        monster.player = body.transform;
        // The eyes sit 3 to each side and 10 toward -z from the monster's origin, so at the start
        // they are at (23, 0, 10) and (17, 0, 10).
        monster.rightEye = Place("RightEye", monsterObject.transform, 3, 0, -10).transform;
        monster.leftEye = Place("LeftEye", monsterObject.transform, -3, 0, -10).transform;
        // legL and legR take the GameObjects themselves, not their transforms.
        monster.legL = Place("LegL", monsterObject.transform, -0.5f, 0, 0);
        monster.legR = Place("LegR", monsterObject.transform, 0.5f, 0, 0);
        // The wall spans x 15 to 25, y 0 to 4 and z 13.5 to 14.5. It has no script, only the
        // collider.
        Place("Wall", null, 20, 2, 14).AddComponent<Collider>().size = new Vector3(10, 4, 1);
    }

    /// <summary>The camera's pitch in degrees, up positive, from its rotation about its own x axis.</summary>
    public float CameraPitch => 2 * System.MathF.Atan2(-camera.transform.localRotation.x, camera.transform.localRotation.w) * 180 / System.MathF.PI;

    /// <summary>
    /// x, y and z are in the parent's frame, and with a null parent they are world coordinates. The
    /// new object joins the current scene as soon as it is constructed.
    /// </summary>
    static GameObject Place(string name, Transform parent, float x, float y, float z)
    {
        var placed = new GameObject(name);
        placed.transform.parent = parent;
        placed.transform.localPosition = new Vector3(x, y, z);
        return placed;
    }

    // Private serialized fields are set as Unity's serializer sets them.
    static void Serialize(object script, string field, object value) =>
        script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(script, value);
}
