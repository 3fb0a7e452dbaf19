// The start: plays one round on the engine stand-in, doing the host's part. Lines starting with "*"
// are this example's own, for results that are a position or a state.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

// Built before any scene load, while SceneManager.loadedScene is still -1; the Frame that follows
// selects the start button.
MainMenuController menu = Level.BuildMenu();
Engine.Frame();
menu.ShowCredits(true);
menu.ShowCredits(false);
// Scene 1 must be loaded after this, or the round ends with exit code 1.
menu.StartNewGame();
if (SceneManager.loadedScene != 1) {
    return 1;
}
// The host builds scene 1 itself, since the scene load destroyed every earlier object.
Level level = new Level();
// Added before the first Frame, so the listener is in place before any script starts.
level.puzzle.SolvingEvent.AddListener(() => Say("solving event"));
Engine.Frame();

GameObject drone = level.Join();
Say("drone joined at " + drone.transform.position);
Level.Press(drone, "OnMove", new Vector2(0, 1));
// Float values, because InputValue.Get casts them and a boxed int would not unbox to float.
Level.Press(drone, "OnBoost", 1f);
// 0.25 s at 1/60 s a frame is 15 frames.
Engine.Run(0.25f);
DroneAnimationController model = drone.GetComponentsInChildren<DroneAnimationController>()[0];
Say($"jets N {model.jetN.intensity}, S {model.jetS.intensity}, W {model.jetW.intensity}, E {model.jetE.intensity}; map icon at {model.icon.position}");
Level.Press(drone, "OnBoost", 0f);
Engine.Frame();
Say("drone after flight at " + drone.transform.position);
Level.Press(drone, "OnSpawn", 0.5f);
Say("after a light spawn press at " + drone.transform.position);
Level.Press(drone, "OnSpawn", 1f);
Say("after a full spawn press at " + drone.transform.position);

Level.Enter(level.electricControls, drone.transform);
Level.Enter(level.redButton, drone.transform);
level.weapon.gameObject.SendMessage("HitPlanet");

Item stuff = Level.Spawned("stuff");
Level.Enter(level.laser, stuff);
// True when the old item compares equal to null, as destroyed objects do, and a new active one
// named stuff exists.
Say("stuff respawned: " + (stuff == null && Level.Spawned("stuff") != null));

Item pipe = Level.Spawned("pipe");
pipe.gameObject.SendMessage("OnCollisionEnter", new Collision());

ItemGrabber grabber = drone.GetComponentsInChildren<ItemGrabber>()[0];
Level.Enter(grabber, pipe);
Level.Press(drone, "OnGrab");
Say("claw holds " + grabber.droneClaw.parent.gameObject.name);
Level.Press(drone, "OnGrab");
Say("claw holds " + grabber.droneClaw.parent.gameObject.name);
Level.Enter(grabber, pipe);
Level.Press(drone, "OnGrab");
Say("claw holds " + grabber.droneClaw.parent.gameObject.name);

Level.Enter(level.pipeZone, pipe);
// The pipe group's timer is 3 s: after 1 s the slider reads about 1.0 of 3, and 2.5 s more runs
// past the end.
Engine.Run(1);
Say($"timer progress {level.anlasser.progressBar.slider.value:F1} of {level.anlasser.progressBar.slider.maxValue}");
Engine.Run(2.5f);
Say("pipe repair solved: " + level.pipeGroup.solved + ", claw holds " + grabber.droneClaw.parent.gameObject.name);

Item robot = Level.Spawned("robot body");
Level.Enter(robot.GetComponentsInChildren<RepairZone>()[0], level.head);
Engine.Frame();
Say("head on the robot: " + robot.GetComponentsInChildren<RepairGroup>()[0].solved);

// Eleven frames of half a second each; by then the round must be back in scene 0.
Engine.Run(5.5f, 0.5f);
if (SceneManager.loadedScene != 0) {
    return 1;
}
// The scene load destroyed the old menu, so it is built again for QuitGame.
menu = Level.BuildMenu();
Engine.Frame();
menu.QuitGame();
return 0;

// The "*" prefix tells these lines apart from the engine's own prints; Say writes only to the
// console, not to Engine.printed.
static void Say(string line) {
    Console.WriteLine("* " + line);
}
