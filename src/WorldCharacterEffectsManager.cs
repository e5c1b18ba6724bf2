/*
 * Holds the effects every character shares, reachable through the static instance: the damage
 * asset that each hit copies, and the blood and metal-clash prefabs used when a character has none
 * of its own.
 */
using UnityEngine;

public class WorldCharacterEffectsManager : MonoBehaviour
{
    public static WorldCharacterEffectsManager instance;

    [Header("Damage")]
    public TakeDamageEffect takeDamageEffect;

    [Header("VFX")]
    public GameObject bloodSplatterVFX;
    public GameObject metalClashVFX;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
