/*
 * Finds the child PlayerUIHudManager at Awake so other scripts can read it.
 */
using UnityEngine;

public class PlayerUIManager : MonoBehaviour
{
    [HideInInspector] public PlayerUIHudManager playerUIHudManager;


    private void Awake()
    {
        playerUIHudManager = GetComponentInChildren<PlayerUIHudManager>();
    }
}
