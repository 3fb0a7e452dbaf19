/*
 * xUnit tests that each rebuild the example level on a cleared scene and drive it as Program does,
 * one job per test, checking printed lines, positions and component state. Fresh loads scene 1,
 * which destroys every object and clears coroutines and printed lines. It then builds the Level
 * and runs one frame so the scripts have woken and started. MainMenu alone loads scene 0 and
 * builds the menu instead. Checks on Engine.printed.Last() depend on the order of calls, so any
 * print added between an action and its check changes the result.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The stand-in's scene is global, so the tests run one at a time, each on a fresh scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One test a job, each on the example's level, driven as the round drives it.
public class JobTests
{
    /// <summary>
    /// Time.time is not reset by the scene load and keeps counting across tests; only objects,
    /// coroutines and printed lines start over.
    /// </summary>
    internal static Level Fresh() {
        SceneManager.LoadScene(1);
        Level level = new Level();
        Engine.Frame();
        return level;
    }
    /// <summary>
    /// The first ItemGrabber in the drone's tree, the one built under the drone.
    /// </summary>
    internal static ItemGrabber Grabber(GameObject drone) {
        return drone.GetComponentsInChildren<ItemGrabber>()[0];
    }

    [Fact]
    public void MainMenu() {
        SceneManager.LoadScene(0);
        MainMenuController menu = Level.BuildMenu();
        Engine.Frame();
        // The first Frame has selected the start button.
        Assert.Equal("start button: selected", Engine.printed.Last());
        menu.ShowCredits(true);
        Assert.True(menu.creditsScreen.activeSelf);
        Assert.Equal("credits back button: selected", Engine.printed.Last());
        menu.ShowCredits(false);
        Assert.False(menu.creditsScreen.activeSelf);
        Assert.Equal("start button: selected", Engine.printed.Last());
        menu.StartNewGame();
        Assert.Equal(1, SceneManager.loadedScene);
        menu.QuitGame();
        Assert.Equal("application quits", Engine.printed.Last());
    }

    [Fact]
    public void PlayersJoin() {
        Level level = Fresh();
        level.Join();
        // The second join takes index 1: spawn 2 and the blue paint.
        GameObject drone = level.Join();
        Assert.Equal(level.playerManager.spawnPositions[1].position, drone.transform.position);
        PlayerInitializer initializer = drone.GetComponent<PlayerInitializer>();
        // Same object, not an equal copy: the player manager's material is shared.
        Assert.Same(level.playerManager.playerMatColours[1], initializer.ColouredBodyParts[1].material);
        Assert.Equal(new Color(0, 0, 1), initializer.iconRenderer.color);
    }

    [Fact]
    public void DroneFlight() {
        Level level = Fresh();
        GameObject drone = level.Join();
        Level.Press(drone, "OnMove", new Vector2(0, 1));
        Level.Press(drone, "OnBoost", 1f);
        // 0.1 s at the default 1/60 s is six frames.
        Engine.Run(0.1f);
        Vector3 velocity = drone.GetComponent<Rigidbody>().velocity;
        Assert.True(velocity.y > 0);
        Assert.Equal(velocity.y, velocity.z, 3);
        // A spawn press of 0.8 puts the first drone back at spawn 1 and stops it.
        Level.Press(drone, "OnSpawn", 0.8f);
        Assert.Equal(new Vector3(-2, 1, 0), drone.transform.position);
        Assert.Equal(Vector3.zero, drone.GetComponent<Rigidbody>().velocity);
    }

    [Fact]
    public void JetsSoundTiltAndIcon() {
        Level level = Fresh();
        GameObject drone = level.Join();
        DroneAnimationController model = drone.GetComponentsInChildren<DroneAnimationController>()[0];
        Level.Press(drone, "OnMove", new Vector2(0, 1));
        Level.Press(drone, "OnBoost", 1f);
        Engine.Run(0.1f);
        // Forward input lights the south jet fully, the west and east jets at half, and the north
        // jet not at all.
        Assert.Equal(new[] { 0, 1, 0.5f, 0.5f }, new[] { model.jetN, model.jetS, model.jetW, model.jetE }.Select(j => j.intensity));
        ParticleSystem jetW = model.jetW.GetComponent<ParticleSystem>();
        Assert.Equal(0.5f, jetW.main.startSpeedMultiplier);
        Assert.Equal(50, jetW.emission.rateOverTimeMultiplier);
        Assert.True(model.audioSource.isPlaying);
        Assert.Equal(0.1736f, (model.transform.rotation * Vector3.up).z, 3);
        // The icon sits at height 0.01 while following the drone's z.
        Assert.Equal(0.01f, model.icon.position.y, 4);
        Assert.Equal(drone.transform.position.z, model.icon.position.z, 3);
    }

    [Fact]
    public void GrabAndDrop() {
        Level level = Fresh();
        GameObject drone = level.Join();
        ItemGrabber grabber = Grabber(drone);
        Item pipe = Level.Spawned("pipe");
        Level.Enter(grabber, pipe);
        Level.Press(drone, "OnGrab");
        SpringJoint joint = pipe.GetComponent<SpringJoint>();
        Assert.Same(drone.GetComponent<Rigidbody>(), joint.connectedBody);
        Assert.Equal(grabber.droneClaw.localPosition, joint.anchor);
        // The joint links the claw's spot on the pipe to a point 0.3 below the drone's centre,
        // with a spring of 25.
        Assert.Equal(new Vector3(0, -0.3f, 0), joint.connectedAnchor);
        Assert.Equal(25, joint.spring);
        Assert.Same(pipe.transform, grabber.droneClaw.parent);
        Assert.True(grabber.lineRenderer.enabled);
        Level.Press(drone, "OnGrab");
        Assert.Null(pipe.GetComponent<SpringJoint>());
        Assert.Same(grabber.droneClawHomePos, grabber.droneClaw.parent);
        Assert.False(grabber.lineRenderer.enabled);

        // Grab and Release are called directly: grabbing parents the item to the drone and removes
        // its Rigidbody; releasing unparents it and gives it a new Rigidbody with fixed rotation
        // and the drone's velocity.
        pipe.Grab(drone.transform);
        Assert.Same(drone.transform, pipe.transform.parent);
        Assert.Null(pipe.GetComponent<Rigidbody>());
        drone.GetComponent<Rigidbody>().velocity = Vector3.up;
        pipe.Release();
        Assert.Null(pipe.transform.parent);
        Assert.Equal(RigidbodyConstraints.FreezeRotation, pipe.GetComponent<Rigidbody>().constraints);
        Assert.Equal(Vector3.up, pipe.GetComponent<Rigidbody>().velocity);
    }

    [Fact]
    public void SpawningAndRespawn() {
        Level level = Fresh();
        // After the first Frame the template is inactive, and the spawned pipe starts at its
        // position.
        Assert.False(level.pipeSpawner.ItemPrefab.activeSelf);
        Item pipe = Level.Spawned("pipe");
        Assert.Same(level.pipeSpawner, pipe.spawner);
        Assert.Equal(level.pipeSpawner.ItemPrefab.transform.position, pipe.transform.position);
        Item robot = Level.Spawned("robot body");
        Assert.Same(level.robotSpawner.transform.parent, robot.transform.parent);
        Assert.Contains(robot.GetComponentsInChildren<RepairGroup>()[0], level.puzzle.repairGroups);
        pipe.Respawn();
        // Checked with == because a destroyed Item equals null only through Object's operator;
        // Assert.Null compares the reference as object.
        Assert.True(pipe == null);
        Assert.NotNull(Level.Spawned("pipe"));
    }

    [Fact]
    public void LaserSendsStuffBack() {
        Level level = Fresh();
        Item stuff = Level.Spawned("stuff");
        Level.Enter(level.laser, stuff);
        Assert.True(stuff == null);
        Assert.NotNull(Level.Spawned("stuff"));
        Assert.Equal("laser: plays zap", Engine.printed.Last());
    }

    [Fact]
    public void CollisionSound() {
        Fresh();
        Level.Spawned("pipe").gameObject.SendMessage("OnCollisionEnter", new Collision());
        Assert.Equal("collision sound: plays clank", Engine.printed.Last());
    }

    [Fact]
    public void TimerRepair() {
        Level level = Fresh();
        Item pipe = Level.Spawned("pipe");
        Level.Enter(level.pipeZone, pipe);
        Assert.Same(pipe, level.pipeZone.placedItem);
        Engine.Run(1);
        Slider slider = level.anlasser.progressBar.slider;
        Assert.True(slider.gameObject.activeSelf);
        // Sixty frames give a slider value of about 1 out of the 3 s timer.
        Assert.Equal(1, slider.value, 1);
        Assert.Equal(3, slider.maxValue);
        Assert.False(level.pipeGroup.solved);
        // 3.1 s in all, past the 3 s timer.
        Engine.Run(2.1f);
        Assert.True(level.pipeGroup.solved);
        Assert.Same(level.pipeZone.transform, pipe.transform.parent);
        // A solved pipe sits under the zone, can't be grabbed and has no Rigidbody.
        Assert.False(pipe.isGrabbable);
        Assert.Null(pipe.GetComponent<Rigidbody>());
        Level.Exit(level.pipeZone, pipe);
        Assert.Null(level.pipeZone.placedItem);
    }

    [Fact]
    public void PuzzleCompletion() {
        Level level = Fresh();
        int events = 0;
        level.puzzle.SolvingEvent.AddListener(() => events++);
        Level.Enter(level.pipeZone, Level.Spawned("pipe"));
        Level.Enter(Level.Spawned("robot body").GetComponentsInChildren<RepairZone>()[0], level.head);
        // Both groups now have their parts; within 3.5 s "Solved" is printed.
        Engine.Run(3.5f);
        Assert.Contains("Solved", Engine.printed);
        Engine.Run(4.4f);
        // The event has fired once and scene 1 is still loaded after 7.9 s; one more second brings
        // scene 0.
        Assert.Equal(1, events);
        Assert.Equal(1, SceneManager.loadedScene);
        Engine.Run(1);
        Assert.Equal(0, SceneManager.loadedScene);
    }

    [Fact]
    public void RedButtonFiresAtThePlanet() {
        Level level = Fresh();
        // The drone returned by Join is the body entering; the weapon's shoot trigger is the last
        // print.
        Level.Enter(level.redButton, level.Join().transform);
        Assert.Equal("weapon of doom: trigger shoot", Engine.printed.Last());
        level.weapon.gameObject.SendMessage("HitPlanet");
        Assert.Equal("planet: trigger explode", Engine.printed.Last());
    }

    [Fact]
    public void ElectricControlsSparkForPlayers() {
        Level level = Fresh();
        // A pipe entering makes no sparks, while a joined drone does.
        Level.Enter(level.electricControls, Level.Spawned("pipe"));
        Assert.DoesNotContain("sparks: particles play", Engine.printed);
        Level.Enter(level.electricControls, level.Join().transform);
        Assert.Equal("sparks: particles play", Engine.printed.Last());
    }
}
