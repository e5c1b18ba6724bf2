/*
 * Drives one HUD bar: a Slider for the value, optional width scaling with the maximum, a sprite
 * swap on another object and a count text. The Slider, RectTransform and text are taken from this
 * same object in Awake, so those components must sit here.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UI_StatBar : MonoBehaviour
{
    private PlayerUIManager playerUIManager;
    private Slider slider;
    private RectTransform rectTransform;
    public TMP_Text countText;

    [Header("Bar Options")]
    [SerializeField] protected bool scaleBarLengthWithStats = true;
    [SerializeField] protected float widthScaleMultiplier = 1;

    [SerializeField] public GameObject sliderObject;
    [SerializeField] public Sprite[] wheelIntervals;
    

    protected virtual void Awake()
    {
        playerUIManager = FindObjectOfType<PlayerUIManager>();
        slider = GetComponent<Slider>();
        rectTransform = GetComponent<RectTransform>();
        countText = GetComponent<TMP_Text>();
    }

    public virtual void SetStat(float newValue)
    {
        slider.value = newValue;
    }

    /// <summary>
    /// Refills the bar to the new maximum. With scaling on, a maximum of 150 and a multiplier of 2
    /// give a width of 300, and the HUD is refreshed after the resize.
    /// </summary>
    public virtual void SetMaxStat(int maxValue)
    {
        slider.maxValue = maxValue;
        slider.value = maxValue;

        if (scaleBarLengthWithStats)
        {
            rectTransform.sizeDelta = new Vector2(maxValue * widthScaleMultiplier, rectTransform.sizeDelta.y);

            playerUIManager.playerUIHudManager.RefreshHUD();
        }
    }

    public void ChangeSprite( Sprite wheelInterval)
    {
        sliderObject.GetComponent<Image>().sprite = wheelInterval;
    }

    public void UpdateCountText(int count)
    {
        countText.SetText(count.ToString());
    }
}
