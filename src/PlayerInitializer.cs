/*
 * Colours a newly joined player's body parts and map icon with the material the player manager
 * hands out. It depends on the join callback having already counted this player before Start runs.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerInitializer : MonoBehaviour
{
    public MeshRenderer[] ColouredBodyParts;
    public SpriteRenderer iconRenderer;
    // Start is called before the first frame update
    void Start()
    {
        Material playerMat = FindObjectOfType<PlayerManager>().GetPlayerColour();
        foreach (MeshRenderer mr in ColouredBodyParts) {
            mr.material = playerMat;
        }
        // The icon takes the material's _BaseColor value, so each material needs that property.
        iconRenderer.color = playerMat.GetColor("_BaseColor");
    }
}
