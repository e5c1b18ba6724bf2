/*
 * Shows the pop-ups that cover the HUD. The YOU DIED pop-up is switched on and its canvas group
 * faded in, the same way PlayerUIHudManager fades its groups.
 */
using System.Collections;
using UnityEngine;

public class PlayerUIPopUpManager : MonoBehaviour
{
    [Header("YOU DIED Pop Up")]
    [SerializeField] GameObject youDiedPopUpGameObject;
    [SerializeField] float youDiedFadeDuration = 5;

    public void SendYouDiedPopUp()
    {
        youDiedPopUpGameObject.SetActive(true);
        StartCoroutine(FadeInPopUpOverTime(youDiedPopUpGameObject.GetComponent<CanvasGroup>(), youDiedFadeDuration));
    }

    private IEnumerator FadeInPopUpOverTime(CanvasGroup canvas, float duration)
    {
        canvas.alpha = 0;
        float timer = 0;
        yield return null;
        while (timer < duration)
        {
            timer += Time.deltaTime;
            canvas.alpha = Mathf.Lerp(canvas.alpha, 1, duration * Time.deltaTime);
            yield return null;
        }
        canvas.alpha = 1;
    }
}
