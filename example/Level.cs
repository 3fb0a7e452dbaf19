// The host's part: builds in code what scene 0 (the menu) and scene 1 (the level) hold, as scenes are
// not written, and tells the scripts about joins, input and contacts as the engine would.
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

/// <summary>
/// Handles to what the constructor builds, for Program and JobTests to press, enter and check;
/// droneTemplate stays the inactive template, since Join works on copies of it.
/// </summary>
public class Level
{
    public Anlasser anlasser;
    public PlayerManager playerManager;
    public GameObject droneTemplate;
    public ItemSpawner pipeSpawner, stuffSpawner, robotSpawner;
    public RepairGroup pipeGroup;
    public RepairZone pipeZone;
    public Repairpuzzle puzzle;
    public Item head;
    public ItemDestroyZone laser;
    public RedButton redButton;
    public WeaponOfDoom weapon;
    public ElectricControls electricControls;

    /// <summary>
    /// Builds the scene 0 objects: a menu with its start button as a child, and a credits screen
    /// holding its back button.
    /// </summary>
    public static MainMenuController BuildMenu() {
        MainMenuController menu = New<MainMenuController>("menu");
        menu.firstSelectedButton = New<Button>("start button", menu.transform);
        menu.creditsScreen = new GameObject("credits screen");
        menu.creditSelectedButton = New<Button>("credits back button", menu.creditsScreen.transform);
        // The credits screen is its own root, not a child of the menu, so hiding it leaves the
        // menu and its start button active; MainMenu in JobTests expects it hidden until
        // ShowCredits(true).
        menu.creditsScreen.SetActive(false);
        return menu;
    }

    /// <summary>
    /// Builds every scene 1 object; AddComponent runs no script code, so each script's Awake and
    /// Start wait for the caller's next Engine.Frame.
    /// </summary>
    public Level() {
        anlasser = New<Anlasser>("anlasser");
        anlasser.progressBar = New<ProgressBar>("progress bar");
        anlasser.progressBar.slider = New<Slider>("slider", anlasser.progressBar.transform);
        anlasser.audioManager = New<AudioManager>("audio manager");
        anlasser.audioManager.collisionSource = New<AudioSource>("collision sound");
        // A clip is only a name, which AudioSource.Play prints.
        anlasser.audioManager.defaultClip = new AudioClip { name = "thud" };

        playerManager = New<PlayerManager>("player manager");
        // With no parent these are world positions; JobTests expects the first drone back at (-2,
        // 1, 0) after a spawn press and the second to start at (2, 1, 0), painted blue.
        playerManager.spawnPositions = new[] { New<Transform>("spawn 1", null, new Vector3(-2, 1, 0)), New<Transform>("spawn 2", null, new Vector3(2, 1, 0)) };
        // PlayersJoin checks that a drone's renderer holds this same Material object, not a copy.
        playerManager.playerMatColours = new[] { Paint("red", new Color(1, 0, 0)), Paint("blue", new Color(0, 0, 1)) };

        // The drone prefab: an inactive template, copied for each player who joins.
        droneTemplate = new GameObject("drone") { tag = "Player" };
        Transform drone = droneTemplate.transform;
        droneTemplate.AddComponent<Rigidbody>();
        droneTemplate.AddComponent<Collider>();
        droneTemplate.AddComponent<DroneControl>();
        // Join hands this PlayerInput to the player manager's OnPlayerJoined.
        droneTemplate.AddComponent<PlayerInput>();
        PlayerInitializer initializer = droneTemplate.AddComponent<PlayerInitializer>();
        initializer.ColouredBodyParts = new[] { New<MeshRenderer>("body", drone), New<MeshRenderer>("rotors", drone) };
        initializer.iconRenderer = New<SpriteRenderer>("map icon", drone);
        DroneAnimationController model = New<DroneAnimationController>("drone model", drone);
        model.audioSource = model.gameObject.AddComponent<AudioSource>();
        model.audioSource.clip = new AudioClip { name = "engine" };
        // Each jet also gets a ParticleSystem through Jet, which JetsSoundTiltAndIcon reads back.
        model.jetN = Jet("jet N", model.transform);
        model.jetS = Jet("jet S", model.transform);
        model.jetW = Jet("jet W", model.transform);
        model.jetE = Jet("jet E", model.transform);
        // The model's icon and the initializer's icon renderer are one object.
        model.icon = initializer.iconRenderer.transform;
        ItemGrabber grabber = New<ItemGrabber>("grabber", drone, new Vector3(0, -0.5f, 0));
        grabber.gameObject.AddComponent<Collider>();
        grabber.lineRenderer = grabber.gameObject.AddComponent<LineRenderer>();
        grabber.droneClawHomePos = New<Transform>("claw home", grabber.transform);
        // The claw starts under its home; GrabAndDrop sees its parent move to the grabbed item and
        // back.
        grabber.droneClaw = New<Transform>("claw", grabber.droneClawHomePos);
        // Inactive, so Engine.Frame and GameObject.Find pass it over and its scripts never wake;
        // Instantiate clones this flag, which is why Join turns the copy on.
        droneTemplate.SetActive(false);

        puzzle = New<Repairpuzzle>("repair puzzle");
        pipeGroup = New<RepairGroup>("pipe repair");
        pipeGroup.type = RepairGroup.Type.Timer;
        // Three seconds: TimerRepair sees the group unsolved after one second and solved after
        // 3.1.
        pipeGroup.totalTimer = pipeGroup.currentTimer = 3;
        pipeZone = Zone("pipe zone", Item.Type.PipePart, pipeGroup);
        puzzle.repairGroups.Add(pipeGroup);

        // Level.Spawned looks spawned items up by the name given here; the spawner gets that name
        // with " spawner" added.
        pipeSpawner = Spawner("pipe", Item.Type.PipePart, new Vector3(0, 0, 5));
        // Set on the template, so each spawned pipe carries it; CollisionSound expects "collision
        // sound: plays clank".
        pipeSpawner.ItemPrefab.GetComponent<Item>().audioClip = new AudioClip { name = "clank" };
        stuffSpawner = Spawner("stuff", Item.Type.Stuff, new Vector3(3, 0, 5));
        // The robot body carries a repair group of its own, whose zone needs the head.
        robotSpawner = Spawner("robot body", Item.Type.Stuff, new Vector3(-3, 0, 5));
        // SpawningAndRespawn expects the spawned robot body to share this workshop parent.
        robotSpawner.transform.parent = new GameObject("workshop").transform;
        robotSpawner.spawnInLocal = true;
        robotSpawner.puzzle = puzzle;
        // A child of the template, so each copy carries its own neck group, which
        // SpawningAndRespawn finds in puzzle.repairGroups.
        RepairGroup neck = New<RepairGroup>("robot neck", robotSpawner.ItemPrefab.transform);
        Zone("head zone", Item.Type.RobotHead, neck).snapPosition = new Vector3(0, 1, 0);
        // A loose Item, not spawned; it needs the Collider because Enter passes the other object's
        // Collider, which is null without one.
        head = New<Item>("robot head", null, new Vector3(-5, 0, 5));
        head.type = Item.Type.RobotHead;
        head.gameObject.AddComponent<Collider>();

        laser = New<ItemDestroyZone>("laser");
        // Only Stuff is destroyed; the stuff and robot body items are both typed Stuff, pipes are
        // not.
        laser.destroyType = new[] { Item.Type.Stuff };
        laser.laserAudio = laser.gameObject.AddComponent<AudioSource>();
        laser.laserAudio.clip = new AudioClip { name = "zap" };

        redButton = New<RedButton>("red button");
        weapon = redButton.weapon = New<WeaponOfDoom>("weapon of doom");
        weapon.gameObject.AddComponent<Animator>();
        weapon.planetAnimator = New<Animator>("planet");
        electricControls = New<ElectricControls>("electric controls");
        electricControls.sparks = New<ParticleSystem>("sparks", electricControls.transform);
    }

    /// <summary>
    /// A player joins with a gamepad: a copy of the drone template, then the frame in which it starts.
    /// </summary>
    public GameObject Join() {
        // Copies at the template's own pose; the copy is still inactive, and its scripts are
        // marked as neither awoken nor started.
        GameObject drone = Object.Instantiate(droneTemplate, droneTemplate.transform.position, droneTemplate.transform.rotation);
        drone.SetActive(true);
        // Sent before any Frame, so the manager handles the drone before any of the drone's
        // scripts have woken.
        playerManager.gameObject.SendMessage("OnPlayerJoined", drone.GetComponent<PlayerInput>());
        Engine.Frame();
        return drone;
    }

    /// <summary>
    /// Reaches every script on the drone and its children. InputValue.Get casts the boxed value, so
    /// its type must match what the handler reads: 1f for a float, because a boxed int will not
    /// unbox to float.
    /// </summary>
    public static void Press(GameObject drone, string action, object value = null) {
        drone.BroadcastMessage(action, new InputValue(value));
    }
    /// <summary>
    /// The other object needs a Collider, or the trigger's method receives null.
    /// </summary>
    public static void Enter(Component trigger, Component other) {
        trigger.gameObject.SendMessage("OnTriggerEnter", other.GetComponent<Collider>());
    }
    public static void Exit(Component trigger, Component other) {
        trigger.gameObject.SendMessage("OnTriggerExit", other.GetComponent<Collider>());
    }
    /// <summary>
    /// Find skips inactive objects, so an inactive template of the same name is passed over; null
    /// when no active one exists.
    /// </summary>
    public static Item Spawned(string name) {
        return GameObject.Find(name)?.GetComponent<Item>();
    }

    /// <summary>
    /// GetComponent comes first, so New&lt;Transform&gt; returns the transform every GameObject
    /// already has instead of adding a second. The parent is set before localPosition, so the
    /// position is relative to the parent, and is a world position when the parent is null.
    /// </summary>
    static T New<T>(string name, Transform parent = null, Vector3 localPosition = default) where T : Component, new() {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.localPosition = localPosition;
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }
    static Material Paint(string name, Color color) {
        Material material = new Material { name = name };
        material.SetColor("_BaseColor", color);
        return material;
    }
    static FlameJet Jet(string name, Transform model) {
        FlameJet jet = New<FlameJet>(name, model);
        jet.gameObject.AddComponent<ParticleSystem>();
        return jet;
    }
    /// <summary>
    /// Replaces the group's zone array with this single zone, so a second Zone call for the same
    /// group would drop the first.
    /// </summary>
    static RepairZone Zone(string name, Item.Type needed, RepairGroup group) {
        RepairZone zone = New<RepairZone>(name, group.transform);
        zone.neededItem = needed;
        zone.snapObject = zone.snapAsThisChild = true;
        group.repairZones = new[] { zone };
        return zone;
    }
    /// <summary>
    /// The template Item is placed at position; the spawner itself stays at the origin.
    /// </summary>
    static ItemSpawner Spawner(string name, Item.Type type, Vector3 position) {
        Item template = New<Item>(name, null, position);
        template.type = type;
        template.gameObject.AddComponent<Collider>();
        ItemSpawner spawner = New<ItemSpawner>(name + " spawner");
        spawner.ItemPrefab = template.gameObject;
        return spawner;
    }
}
