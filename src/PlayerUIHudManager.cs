/*
 * Keeps the HUD bars and counters in step with values pushed from gameplay code, and runs timed
 * canvas fades for the opening text. CollapseBossBar schedules the opening sequence, and
 * CheckTutorialText can cut it short; this is why the tutorial fade-out and stats fade-in
 * coroutines are kept in fader and shower. The fade coroutines share the tutorialHidden and
 * statsShown flags. Any finished fade-out sets the first flag, and the first finished fade-in
 * schedules the swap of upgrade labels for icons before setting the second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerUIHudManager : MonoBehaviour
{
    [SerializeField] UI_StatBar bossBar;
    [SerializeField] public UI_StatBar wheelProgress;
    [SerializeField] UI_StatBar healthBar;
    [SerializeField] UI_StatBar staminaBar;
    [SerializeField] UI_StatBar potionCount;
    [SerializeField] UI_StatBar vbucksCount;

    [SerializeField] CanvasGroup BossLongText;
    [SerializeField] CanvasGroup BossShortText;
    [SerializeField] CanvasGroup TutorialText;
    [SerializeField] CanvasGroup CharacterStatsGroup;
    [SerializeField] CanvasGroup UpgradeLabels;
    [SerializeField] CanvasGroup UpgradeIcons;

    [SerializeField] public UI_Upgrades upgradeUI;

    [HideInInspector] private RectTransform canvasRectTransform;
    [HideInInspector] private bool tutorialHidden;
    [HideInInspector] private bool statsShown;

    [HideInInspector] Coroutine fader;
    [HideInInspector] Coroutine shower; 

    public void RefreshHUD()
    {
        // Turning each bar off and on runs its OnDisable and OnEnable after a max value changes;
        // both max setters call this.
        healthBar.gameObject.SetActive(false);
        healthBar.gameObject.SetActive(true);
        staminaBar.gameObject.SetActive(false);
        staminaBar.gameObject.SetActive(true);
    }


    public void SetNewHealthValue(float newValue, bool isBoss)
    {
        // isBoss picks exactly one bar: the boss bar or the player's health bar.
        if (!isBoss)
        {
            healthBar.SetStat(newValue);
        }

        if (isBoss)
        {
            bossBar.SetStat(newValue);
        }

    }

    public void SetMaxHealthValue(int maxHealth, bool isBoss)
    {
        if (!isBoss)
        {
            healthBar.SetMaxStat(maxHealth);
        }

        if (isBoss)
        {
            bossBar.SetMaxStat(maxHealth);
        }

        RefreshHUD();
    }

    public void UpdatePotionCount(int count)
    {
        potionCount.UpdateCountText(count);
    }

    public void UpdateVbucksCount(int count)
    {
        vbucksCount.UpdateCountText(count);
    }

    public void SetNewStaminaValue(float newValue)
    {
        staminaBar.SetStat(newValue);
    }

    public void SetMaxStaminaValue(int maxStamina)
    {
        staminaBar.SetMaxStat(maxStamina);
        RefreshHUD();
    }

    public void SetNewXpValue(float newValue)
    {
        wheelProgress.SetStat(newValue);
    }

    public void SetMaxXpValue(float maxValue)
    {
        // The bar takes an int max, so the XP max is rounded to the nearest int.
        wheelProgress.SetMaxStat(Mathf.RoundToInt(maxValue));

    }

    public void CollapseBossBar()
    {
        // Delays and durations are in seconds. The boss long text and the tutorial fade out over 5
        // s after a 20 s wait, and the stats fade in over 5 s after 21 s. The short boss text
        // slides over 3 s after 20.4 s.
        StartCoroutine(WaitThenFadeOutPopUpOverTime(BossLongText, 5, 20));
        fader = StartCoroutine(WaitThenFadeOutPopUpOverTime(TutorialText, 5, 20));
        shower = StartCoroutine(WaitThenFadeInPopUpOverTime(CharacterStatsGroup, 5, 21));
        StartCoroutine(WaitThenSlideOverTime(BossShortText, 3, 20.4f));
    }

    public void CheckTutorialText()
    {
        // Returns once either flag is set, so only a purchase made before the opening fades finish
        // can shorten them.
        if (tutorialHidden || statsShown)
            return;

        // The scheduled tutorial and stats coroutines are stopped and rerun with 2 s fades, the
        // first starting at once and the second after 1 s.
        StopCoroutine(fader);
        StopCoroutine(shower);
        fader = StartCoroutine(WaitThenFadeOutPopUpOverTime(TutorialText, 2, 0));
        shower = StartCoroutine(WaitThenFadeInPopUpOverTime(CharacterStatsGroup, 2, 1));
    }

    private IEnumerator WaitThenFadeOutPopUpOverTime(CanvasGroup canvas, float duration, float delay)
    {
        // A duration of zero or less skips both the delay and the fade and sets the final alpha at
        // once.
        if (duration > 0)
        {
            while (delay > 0)
            {
                delay -= Time.deltaTime;
                yield return null;
            }

            canvas.alpha = 1;
            float timer = 0;
            yield return null;
            while (timer < duration)
            {
                timer += Time.deltaTime;
                // Lerping from the current alpha with t = duration × deltaTime eases out rather
                // than fading linearly. At duration 5 and 60 fps, each frame removes about 8% of
                // what is left, and the alpha is forced to 0 when the timer ends.
                canvas.alpha = Mathf.Lerp(canvas.alpha, 0, duration * Time.deltaTime);
                yield return null;
            }
        }

        canvas.alpha = 0;
        // Set by every completed fade-out, not only the tutorial's.
        tutorialHidden = true;

        yield return null;
    }

    private IEnumerator WaitThenFadeInPopUpOverTime(CanvasGroup canvas, float duration, float delay)
    {
        if (duration > 0)
        {
            while (delay > 0)
            {
                delay -= Time.deltaTime;
                yield return null;
            }

            canvas.alpha = 0;
            float timer = 0;
            yield return null;
            while (timer < duration)
            {
                timer += Time.deltaTime;
                canvas.alpha = Mathf.Lerp(canvas.alpha, 1, duration * Time.deltaTime);
                yield return null;
            }
        }
        canvas.alpha = 1;
        // Only the first fade-in to finish schedules the labels-out and icons-in pair; the icons'
        // own fade-in later finds statsShown set and stops there.
        if (!statsShown)
        {
            StartCoroutine(WaitThenFadeOutPopUpOverTime(UpgradeLabels, 2, 10));
            StartCoroutine(WaitThenFadeInPopUpOverTime(UpgradeIcons, 2, 11));
        }
        statsShown = true;

        yield return null;

    }

    private IEnumerator WaitThenSlideOverTime(CanvasGroup canvas, float duration, float delay)
    {
        if (duration > 0)
        {
            // The target is a fixed local position. Lerp with t = timer / duration moves toward it
            // faster than linearly and reaches it once the timer passes the duration.
            canvasRectTransform = canvas.GetComponent<RectTransform>();
            Vector3 totalMove = Vector3.zero;
            totalMove.x = -643;
            totalMove.y = -15.9f;

            while (delay > 0)
            {
                delay -= Time.deltaTime;
                yield return null;
            }

            float timer = 0;
            yield return null;
            while (timer <= duration)
            {
                timer += Time.deltaTime;
                canvasRectTransform.localPosition = Vector3.Lerp(canvasRectTransform.localPosition, totalMove, timer / duration);
                yield return null;
            }
        }

        yield return null;
    }
}
