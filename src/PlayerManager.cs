/*
 * Places joining players at consecutive spawn points and picks their colour material by join
 * order.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerManager : MonoBehaviour
{
    public Transform[] spawnPositions;
    public Material[] playerMatColours;

    private int spawnCount;

    void OnPlayerJoined(PlayerInput playerInput) {
        // Players beyond the available spawn points keep their own position but are still counted.
        if (spawnCount < spawnPositions.Length) {
            playerInput.transform.position = spawnPositions[spawnCount].position;
        }
        spawnCount++;
    }
    public Material GetPlayerColour() {
        // This returns the most recently joined player's material: after the first join spawnCount
        // is 1, giving index 0.
        return playerMatColours[spawnCount - 1];
    }
}
