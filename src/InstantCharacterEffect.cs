/*
 * Base asset for one-shot effects; subclasses override whichever ProcessEffect variant matches
 * their target type.
 */
using UnityEngine;

public class InstantCharacterEffect : ScriptableObject
{
    [Header("Effect ID")]
    public int instantEffectID;

    public virtual void ProcessEffect(CharacterManager character)
    {
    }

    public virtual void ProcessEffect(PlayerManager player)
    {
    }
}
