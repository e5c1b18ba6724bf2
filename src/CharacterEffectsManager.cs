/*
 * Plays a character's sounds and particle effects, and hands instant effects such as damage to
 * that character. Damage colliders call ProcessInstantEffect, and the effect runs against the
 * CharacterManager on this object. The effect then calls back into PlaySoundFX and the blood or
 * metal-clash spawners here. Sounds play through the AudioSource on the same object, with clips
 * picked from the shared WorldSoundFX.
 */
using UnityEngine;

public class CharacterEffectsManager : MonoBehaviour
{
    public System.Random random = new System.Random();
    CharacterManager character;
    
    public AudioSource audioSource;

    public WorldSoundFX worldSoundFX;

    [SerializeField] GameObject Chugjug;

    [Header("VFX")]
    [SerializeField] GameObject bloodSplatterVFX;
    [SerializeField] GameObject metalClashVFX;

    private void Awake()
    {
        character = GetComponent<CharacterManager>();
        audioSource = GetComponent<AudioSource>();
        worldSoundFX = FindObjectOfType<WorldSoundFX>();
    }

    /// <summary>
    /// Looks up the CharacterManager again on every call, so the effect acts on the character this
    /// component sits on even if this runs before Awake has cached it.
    /// </summary>
    public virtual void ProcessInstantEffect(InstantCharacterEffect effect)
    {
        character = GetComponent<CharacterManager>();
        effect.ProcessEffect(character);
    }

    public void PlaySoundFX(AudioClip soundFX, float volume = 0.5f, bool randomizePitch = true, float pitchRandom = 0.1f)
    {
        // PlayOneShot layers the clip over anything already playing on the source. Pitch is then
        // reset to 1 and, when randomizing, offset by a random amount in [-pitchRandom,
        // pitchRandom], so with the default 0.1 it lands between 0.9 and 1.1.
        audioSource.PlayOneShot(soundFX, volume);
        audioSource.pitch = 1;

        if (randomizePitch)
        {
            audioSource.pitch += Random.Range(-pitchRandom, pitchRandom);
        }

    }

    public void PlayRandomSwordSound()
    {
        AudioClip randomSound = WorldSoundFX.instance.ChooseRandomSFXFromArray(WorldSoundFX.instance.swordSoundsSFX);
        PlaySoundFX(randomSound);
    }

    public void PlayRollSoundFX()
    {
        // Next(2) returns 0 or 1, so only the first two roll clips are ever chosen. Setting the
        // clip and calling Play replaces whatever clip the source was playing, unlike PlayOneShot.
        audioSource.clip = worldSoundFX.rollSFX[random.Next(2)];
        audioSource.Play();
    }

    /// <summary>
    /// Uses the character's own prefab when one is assigned, otherwise the shared prefab on
    /// WorldCharacterEffectsManager; both spawn at the contact point with no rotation.
    /// </summary>
    public void PlayBloodSplatterVFX(Vector3 contactPoint)
    {
        //if the character has blood fx, instantiate here
        if(bloodSplatterVFX != null)
        {
            Instantiate(bloodSplatterVFX, contactPoint, Quaternion.identity);
        }
        //otherwise,....
        else
        {
            Instantiate(
                WorldCharacterEffectsManager.instance.bloodSplatterVFX, contactPoint, Quaternion.identity);
        }
    }

    public void PlayMetalClashVFX(Vector3 contactPoint)
    {
        //if the character has metal clash fx, instantiate here
        if (metalClashVFX != null)
        {
            Instantiate(metalClashVFX, contactPoint, Quaternion.identity);
        }
        //otherwise,....
        else
        {
            Instantiate(
                WorldCharacterEffectsManager.instance.metalClashVFX, contactPoint, Quaternion.identity);
        }
    }

    public void EnableChugJug()
    {
        Chugjug.SetActive(true);
    }
    public void DisableChugJug()
    {
        Chugjug.SetActive(false);
    }

}
