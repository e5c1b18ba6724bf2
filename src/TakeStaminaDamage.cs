/*
 * Subtracts a fixed stamina amount from a PlayerManager through the ProcessEffect that takes one,
 * which ProcessInstantEffect does not call, so callers invoke it directly.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Character Effects/Instant Effects/Take Stamina Damage")]
public class TakeStaminaDamage : InstantCharacterEffect
{
    public float staminaDamage;
    public override void ProcessEffect(PlayerManager player)
    {
        CalculateStaminaDamage(player);
    }

    private void CalculateStaminaDamage(PlayerManager player)
    {
        player.currentStamina -= staminaDamage;
    }
}
