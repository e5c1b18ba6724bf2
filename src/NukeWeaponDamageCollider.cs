/*
 * The first trigger entry, whether from a character or not, starts a scene change instead of
 * dealing damage; later entries leave that one load alone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
//DESC: The damage collider attatched to any weapon that we want dealing damage
public class NukeWeaponDamageCollider : DamageCollider
{
    bool isLoading;

    protected override void OnTriggerEnter(Collider other)
    {
        if (isLoading)
        {
            return;
        }
        isLoading = true;
        StartCoroutine(SceneLoad());
    }

    /// <summary>
    /// Waits for build index 2 to load as the single scene, then makes the scene named MenuWin
    /// active. It then unloads build index 3, waits for that to finish, and unloads build index 4.
    /// </summary>
    IEnumerator SceneLoad()
    {

        AsyncOperation operation = SceneManager.LoadSceneAsync(2, LoadSceneMode.Single);

        while (!operation.isDone)
        {
            yield return null;
        }

        SceneManager.SetActiveScene(SceneManager.GetSceneByName("MenuWin"));

        operation = SceneManager.UnloadSceneAsync(3);

        while (!operation.isDone)
        {
            yield return null;
        }

        operation = SceneManager.UnloadSceneAsync(4);
    }
}
