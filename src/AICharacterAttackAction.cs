/*
 * Defines one AI attack as an asset: the animation it plays, an optional follow-up action, and the
 * weight, recovery time, angle and distance limits used when choosing and timing it.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "A.I/Actions/Attack")]
public class AICharacterAttackAction : ScriptableObject
{
    [Header("Attack")]
    [SerializeField] string attackAnimation;

    [Header("Combo Action")]
    public AICharacterAttackAction comboAction;

    public void AttemptToPerformAction(AICharacterManager aICharacter)
    {
        aICharacter.animatorManager.PlayTargetActionAnimation(attackAnimation, true);
    }

    [Header("Action Values")]
    public int attackWeight = 50;
    public float actionRecoveryTime = 1.5f;
    public float minimumAttackAngle = -35;
    public float maximumAttackAngle = 35;
    public float minimumAttackDistance = 2;
    public float maximumAttackDistance = 21;
}
