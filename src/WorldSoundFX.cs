/*
 * Plays one-shot sound effects and a looping playlist through two AudioSources, reachable through
 * the static instance. Start copies the inspector clip array into a queue. Update restarts the
 * song source with the next queued clip whenever it stops, putting that clip back at the end so
 * the list repeats in order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WorldSoundFX : MonoBehaviour
{
    public static WorldSoundFX instance;
    public AudioSource worldAudioSource;
    public AudioSource worldSongSource;

    [Header("Song Tracks")]
    public AudioClip[] SongTracksArray;
    public Queue<AudioClip> SongTracks;

    [Header("Boss Sounds")]
    public AudioClip WheelTweak;
    public AudioClip WheelReset;
    public AudioClip WheelTurn;
    public AudioClip WheelShine;
    public AudioClip[] bossStepsSFX;
    public AudioClip BossDeath;
    public AudioClip bossAdjust;
    public AudioClip bossSmash;
    public AudioClip[] bossSwooshes;

    [Header("Sword Sounds")]
    public AudioClip[] swordSoundsSFX;
    public AudioClip[] metalDamageSFX;

    [Header("Damage Sounds")]
    public AudioClip[] physicalDamageSFX;

    [Header("Action Sounds")]
    public AudioClip[] rollSFX;
    public AudioClip healSFX;

    private void Awake()
    {
        // A second copy destroys its GameObject; Destroy is deferred to the end of the frame, so
        // the rest of Awake still runs on it.
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }

        worldAudioSource = GetComponent<AudioSource>();
        SongTracks = new Queue<AudioClip>();
    }

    private void Start()
    {
        foreach (AudioClip clip in SongTracksArray)
        {
            SongTracks.Enqueue(clip);
        }
    }

    private void Update()
    {
        PlaySongs();
    }

    public AudioClip ChooseRandomSFXFromArray(AudioClip[] array)
    {
        // Random.Range with ints excludes the upper bound, so the index runs from 0 to Length - 1;
        // an empty array has no valid index.
        int index = Random.Range(0, array.Length);

        return array[index];
    }

    public void PlaySoundFX(AudioClip soundFX, float volume = .5f, bool randomizePitch = true, float pitchRandom = .1f)
    {
        worldAudioSource.PlayOneShot(soundFX, volume);
        // Pitch is reset to 1 and then jittered by up to ±pitchRandom on the shared source, so the
        // defaults give 0.9 to 1.1.
        worldAudioSource.pitch = 1;

        if (randomizePitch)
        {
            worldAudioSource.pitch += Random.Range(-pitchRandom, pitchRandom);
        }
    }

    public void PlaySongs()
    {
        // An empty SongTracksArray leaves the queue empty, and no song starts.
        if (!worldSongSource.isPlaying && SongTracks.Count > 0)
        {
            worldSongSource.clip = SongTracks.Dequeue();
            SongTracks.Enqueue(worldSongSource.clip);
            worldSongSource.Play();
        }
    }
}
