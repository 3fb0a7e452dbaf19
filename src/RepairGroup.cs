/*
 * Decides each frame whether a set of repair zones counts as solved, according to one of three
 * modes. All modes first check whether every zone holds an item; an empty zone list counts as
 * filled. Solving snaps each zone's item into place, and the puzzle reads solved to finish the
 * level.
 */
using UnityEngine;

public class RepairGroup : MonoBehaviour
{
    public enum Type {
        Activate,
        Placed,
        Timer
    }
    public RepairZone[] repairZones;
    public Type type;
    public bool solved;
    
    public float totalTimer;
    public float currentTimer;

    void Update()
    {
        // In Activate mode solved latches: once true, it is never cleared here.
        if (type == Type.Activate) {
            bool allPlaced = true;
            for (int i = 0; i < repairZones.Length; i++) {
                if (repairZones[i].placedItem == null) {
                    allPlaced = false;
                }
            }
            if (allPlaced) {
                SolveRepairZones();
                solved = true;
            }
        }
        else if (type == Type.Placed) {
            bool allPlaced = true;
            for (int i = 0; i < repairZones.Length; i++) {
                if (repairZones[i].placedItem == null) {
                    allPlaced = false;
                }
            }
            if (allPlaced) {
                SolveRepairZones();
            }
            // In Placed mode solved follows the current state, so emptying a zone unsolves the
            // group.
            solved = allPlaced;
        }
        else if (type == Type.Timer) {
            bool allPlaced = true;
            for (int i = 0; i < repairZones.Length; i++) {
                if (repairZones[i].placedItem == null) {
                    allPlaced = false;
                }
            }
            if (allPlaced) {
                currentTimer -= Time.deltaTime;
                // The bar shows elapsed time. With total 3, after 1 second current is 2 and the
                // bar shows 1 of 3. Once current drops below 0, elapsed exceeds total and the bar
                // is no longer updated.
                Anlasser.instance.progressBar.ShowProgess(totalTimer - currentTimer, totalTimer);
                if (currentTimer < 0) {
                    SolveRepairZones();
                    solved = true;
                }
            }
            else {
                // Any empty zone restarts the countdown from the full duration.
                currentTimer = totalTimer;
            }
        }
    }

    void SolveRepairZones() {
        for (int i = 0; i < repairZones.Length; i++) {
            repairZones[i].SnapObject();
        }
    }
}
