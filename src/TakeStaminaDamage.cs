/*
 * Subtracts a fixed stamina amount from a PlayerManager through ProcessEffect2, which
 * ProcessInstantEffect does not call, so callers invoke ProcessEffect2 directly.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Character Effects/Instant Effects/Take Stamina Damage")]
public class TakeStaminaDamage : InstantCharacterEffect
{
    public float staminaDamage;
    public override void ProcessEffect2(PlayerManager player)
    {
        CalculateStaminaDamage(player);
    }

    private void CalculateStaminaDamage(PlayerManager player)
    {
        player.currentStamina -= staminaDamage;
    }
}
