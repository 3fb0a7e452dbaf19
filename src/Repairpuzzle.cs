/*
 * Finishes the level once every registered repair group is solved. It invokes the solving event
 * once and loads scene 0 after five seconds. Groups destroyed along with their items are pruned
 * from the list as the loop meets them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Repairpuzzle : MonoBehaviour
{
    public List<RepairGroup> repairGroups;
    public UnityEngine.Events.UnityEvent SolvingEvent;
    bool solvingEventTriggered;

    void Update()
    {
        bool allSolved = true;
        for (int i = 0; i < repairGroups.Count; i++) {
            if (repairGroups[i] == null) {
                // Only one destroyed entry is removed per frame, and that frame's check is skipped
                // because the loop stops.
                repairGroups.RemoveAt(i);
                return;
            }
            if (!repairGroups[i].solved) {
                allSolved = false;
            }
        }
        // An empty list counts as solved.
        if (allSolved) {
            Debug.Log("Solved");
            // The flag keeps the event and the reload from running again on later frames.
            if (!solvingEventTriggered) {
                solvingEventTriggered = true;
                SolvingEvent.Invoke();
                StartCoroutine(Reload());
            }
        }
    }

    IEnumerator Reload() {
        yield return new WaitForSeconds(5);
        SceneManager.LoadScene(0);
    }
}
