/*
 * Drives a menu button that loads the next scenes additively, plays sounds chosen by the win and
 * lose flags, and on a win fades a white cover out. Start wires the click and, depending on the
 * flags, starts the win coroutines or the losing sound; StartGame then runs SceneLoad, which
 * unloads a scene picked by the same flags.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class MenuButton : MonoBehaviour
{
    public Button yourButton;

    public bool hasWon;
    public bool hasLost;

    public CanvasGroup whiteCover; // The white cover to fade out

    public AudioSource audioSource; // Audio source to play the sound
    public AudioSource audioSource2;
    public AudioClip whine;
    public AudioClip battleBus;
    public AudioClip wheelTurn;

    void Awake()
    {
        // Replaces any audioSource set in the Inspector with the AudioSource on this GameObject.
        audioSource = GetComponent<AudioSource>();
    }

    void Start()
    {
        Button btn = yourButton.GetComponent<Button>();
        btn.onClick.AddListener(StartGame);

        if (hasWon)
        {
            // The cover stays opaque for 2 seconds and then fades over 8, so it starts fading at
            // the same time the battle bus clip starts.
            StartCoroutine(WaitThenFadeOutPopUpOverTime(whiteCover, 8f, 2f));
            audioSource.clip = whine;
            audioSource.Play();
            StartCoroutine(WaitThenPlayBattleBus(2f));
        }

        if (hasLost)
        {
            audioSource2.clip = wheelTurn;
            audioSource2.Play();
        }
    }
    void StartGame()
    {
        // Disabling the Button component stops further clicks from starting a second scene load.
        yourButton.enabled = false;
        StartCoroutine(SceneLoad());
        if (hasLost == false)
        {
            audioSource.clip = wheelTurn;
            audioSource.Play();
        }
        else
        {
            audioSource2.clip = wheelTurn;
            audioSource2.Play();
        }
    }    

    IEnumerator SceneLoad()
    {
        // Loads build index 3 and then index 4, each waited on to completion before the next step.
        AsyncOperation asyncOperation = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(3, UnityEngine.SceneManagement.LoadSceneMode.Additive);
        while (!asyncOperation.isDone)
        {
            yield return null; // Wait for the next frame
        }

        // Load the next scene
        asyncOperation = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(4, UnityEngine.SceneManagement.LoadSceneMode.Additive);
        while (!asyncOperation.isDone)
        {
            yield return null; // Wait for the next frame
        }
        // This scene must be loaded by now, so SetActiveScene runs only after both loads finish.
        UnityEngine.SceneManagement.SceneManager.SetActiveScene(UnityEngine.SceneManagement.SceneManager.GetSceneByName("ArenaScene"));
        // Unload the current scene. Warning: it will stop its execution!

        if (!hasLost && !hasWon)
        {
            // The flags pick the scene to unload: neither unloads index 0, lost only unloads 1,
            // won only unloads 2, and both set unloads nothing.
            UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(0);
        }
        else if (hasLost && !hasWon)
        {
            UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(1);
        }
        else if (!hasLost && hasWon)
        {
            UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(2);
        }
    }
    IEnumerator WaitThenPlayBattleBus(float delay)
    {
        while(delay > 0f)
        {
            delay -= Time.deltaTime;
            yield return null;
        }
        audioSource2.clip = battleBus;
        audioSource2.Play();
        yield return null;
    }

    IEnumerator WaitThenFadeOutPopUpOverTime(CanvasGroup canvas, float duration, float delay)
    {
        // A duration of zero or less skips the delay and the fade, leaving alpha unchanged.
        if (duration > 0f)
        {
            while (delay > 0f)
            {
                delay -= Time.deltaTime;
                yield return null;
            }

            canvas.alpha = 1f;
            float timer = 0f;
            yield return null; // Wait for one frame for the UI to independently update

            while (timer < duration)
            {
                timer += Time.deltaTime;
                // For example, at timer 4 of 8, alpha is 0.5; Lerp clamps the overshoot on the
                // final frame to 0.
                canvas.alpha = Mathf.Lerp(1f, 0, timer / duration);
                yield return null;
            }
        }
        yield return null;
    }
}
