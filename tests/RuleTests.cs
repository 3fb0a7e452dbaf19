/*
 * Rule tests for the drone, item, repair and level scripts, grouped by the script each one checks.
 * Every test builds a new level through Fresh from the statically imported JobTests, then drives
 * it with simulated input presses, trigger enters and exits, and engine frames. It then asserts on
 * component fields or on the last line the engine printed. Where an effect depends on per-frame
 * updates, the test advances time with Engine.Frame or Engine.Run before asserting.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static JobTests;

// The rules and branches that the jobs rest on, grouped by script.
public class RuleTests
{
    // DroneControl
    [Fact]
    public void NoForceAtZeroBoostAndNoRespawnOnALightPress() {
        GameObject drone = Fresh().Join();
        Level.Press(drone, "OnMove", new Vector2(1, 0));
        Engine.Frame();
        // With boost never pressed, a move input must leave the rigidbody exactly at rest after a
        // frame.
        Assert.Equal(Vector3.zero, drone.GetComponent<Rigidbody>().velocity);
        drone.transform.position = Vector3.up;
        // A spawn press of 0.79 must not count as a respawn, so the position set just above stays
        // put.
        Level.Press(drone, "OnSpawn", 0.79f);
        Assert.Equal(Vector3.up, drone.transform.position);
    }

    // DroneAnimationController
    [Fact]
    public void EngineSoundStopsAndDroneStandsUprightWithoutBoost() {
        GameObject drone = Fresh().Join();
        DroneAnimationController model = drone.GetComponentsInChildren<DroneAnimationController>()[0];
        Level.Press(drone, "OnMove", new Vector2(1, 0));
        Level.Press(drone, "OnBoost", 1f);
        Engine.Frame();
        // Boost is held for one frame and then released, so the next frame checks the release
        // path.
        Level.Press(drone, "OnBoost", 0f);
        Engine.Frame();
        Assert.False(model.audioSource.isPlaying);
        // Rotating world up by the model's rotation gives a y of 1 only when upright, compared to
        // four decimal places.
        Assert.Equal(1, (model.transform.rotation * Vector3.up).y, 4);
    }

    // ItemGrabber
    [Fact]
    public void CandidateIsTheLastGrabbableItemIn() {
        GameObject drone = Fresh().Join();
        Item pipe = Level.Spawned("pipe"), stuff = Level.Spawned("stuff");
        Level.Enter(Grabber(drone), pipe);
        // The second item becomes ungrabbable before it enters, so its enter and exit must leave
        // the earlier candidate in place.
        stuff.isGrabbable = false;
        Level.Enter(Grabber(drone), stuff);
        Level.Exit(Grabber(drone), stuff);
        Assert.Same(pipe, Grabber(drone).toGrab);
    }

    [Fact]
    public void ClawComesHomeWhenItsItemIsDestroyed() {
        GameObject drone = Fresh().Join();
        Item pipe = Level.Spawned("pipe");
        Level.Enter(Grabber(drone), pipe);
        Level.Press(drone, "OnGrab");
        pipe.Respawn();
        Engine.Frame();
        // Unity overloads != for destroyed objects, so this checks the claw survived its item's
        // destruction, which Assert.NotNull would not detect.
        Assert.True(Grabber(drone).droneClaw != null);
        Assert.Same(Grabber(drone).droneClawHomePos, Grabber(drone).droneClaw.parent);
        Assert.False(Grabber(drone).lineRenderer.enabled);
    }

    // Item
    [Fact]
    public void RespawnWithoutSpawnerAndWithAChildItem() {
        Level level = Fresh();
        // The head has no spawner, so Respawn destroys it and nothing named robot head reappears.
        level.head.Respawn();
        Assert.True(level.head == null);
        Assert.Null(Level.Spawned("robot head"));
        Item pipe = Level.Spawned("pipe");
        // Parenting the pipe to the body means respawning the body destroys the pipe, while a new
        // pipe still spawns.
        pipe.transform.parent = Level.Spawned("robot body").transform;
        Level.Spawned("robot body").Respawn();
        Assert.True(pipe == null);
        Assert.NotNull(Level.Spawned("pipe"));
    }

    // ItemDestroyZone
    [Fact]
    public void LaserPassesUnlistedTypesUnlessItDestroysEverything() {
        Level level = Fresh();
        Item pipe = Level.Spawned("pipe");
        // By default the laser leaves an unlisted type like the pipe intact; only the
        // destroyEverything flag removes it.
        Level.Enter(level.laser, pipe);
        Assert.True(pipe != null);
        level.laser.destroyEverything = true;
        Level.Enter(level.laser, pipe);
        Assert.True(pipe == null);
    }

    // AudioManager
    [Fact]
    public void ItemWithoutAClipPlaysTheDefault() {
        Fresh();
        // The stuff item has no collision clip of its own, so the printed sound must be the
        // default thud.
        Level.Spawned("stuff").gameObject.SendMessage("OnCollisionEnter", new Collision());
        Assert.Equal("collision sound: plays thud", Engine.printed.Last());
    }

    // RepairGroup
    [Fact]
    public void ActivateStaysSolvedAndPlacedDoesNot() {
        Level level = Fresh();
        RepairGroup neck = Level.Spawned("robot body").GetComponentsInChildren<RepairGroup>()[0];
        Level.Enter(neck.repairZones[0], level.head);
        Engine.Frame();
        Level.Exit(neck.repairZones[0], level.head);
        Engine.Frame();
        Assert.True(neck.solved);
        // Switching to Placed makes the next frame re-check the zone, which is now empty.
        neck.type = RepairGroup.Type.Placed;
        Engine.Frame();
        Assert.False(neck.solved);
    }

    // RepairGroup and ProgressBar
    [Fact]
    public void TimerStartsAgainAndTheBarHides() {
        Level level = Fresh();
        Slider slider = level.anlasser.progressBar.slider;
        Level.Enter(level.pipeZone, Level.Spawned("pipe"));
        // Leaving after 2 seconds must reset the timer to 3 and hide the bar.
        Engine.Run(2);
        Level.Exit(level.pipeZone, Level.Spawned("pipe"));
        Engine.Frame();
        Assert.Equal(3, level.pipeGroup.currentTimer);
        Assert.False(slider.gameObject.activeSelf);
        // Showing progress 4 of 3 keeps the slider hidden and sets its value to 2, checked to one
        // decimal.
        level.anlasser.progressBar.ShowProgess(4, 3);
        Assert.False(slider.gameObject.activeSelf);
        Assert.Equal(2, slider.value, 1);
    }

    // Repairpuzzle
    [Fact]
    public void DestroyedGroupIsDroppedAndTheRestDecide() {
        Level level = Fresh();
        RepairGroup neck = Level.Spawned("robot body").GetComponentsInChildren<RepairGroup>()[0];
        Object.Destroy(neck.gameObject);
        Level.Enter(level.pipeZone, Level.Spawned("pipe"));
        // 3.5 seconds outlasts the 3-second timer, so the remaining groups decide without the
        // destroyed neck.
        Engine.Run(3.5f);
        Assert.DoesNotContain(neck, level.puzzle.repairGroups);
        Assert.Contains("Solved", Engine.printed);
    }

    // PlayerManager
    [Fact]
    public void PlayerBeyondTheSpawnPointsKeepsItsPosition() {
        Level level = Fresh();
        // The range keeps only the first spawn point, so the second join gets the template's
        // position.
        level.playerManager.spawnPositions = level.playerManager.spawnPositions[..1];
        level.Join();
        Assert.Equal(level.droneTemplate.transform.position, level.Join().transform.position);
    }

    // WeaponOfDoom
    [Fact]
    public void HitPlanetWithoutAPlanetDoesNothing() {
        Level level = Fresh();
        // With no planet animator, HitPlanet must still end by loading scene 1.
        level.weapon.planetAnimator = null;
        level.weapon.gameObject.SendMessage("HitPlanet");
        Assert.Equal("scene 1 loads", Engine.printed.Last());
    }
}
