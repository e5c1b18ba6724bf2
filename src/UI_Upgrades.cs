/*
 * Holds the upgrade counters and perk icons for the HUD. Callers choose which text to update, as
 * TakeDamageEffect does with fatalCount.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UI_Upgrades : MonoBehaviour
{
    [SerializeField] public TMP_Text strengthCount;
    [SerializeField] public TMP_Text enduranceCount;
    [SerializeField] public TMP_Text vitalityCount;
    [SerializeField] public GameObject fatalCadenceDisplay;
    [SerializeField] public TMP_Text fatalCount;

    [SerializeField] public GameObject perksIcons;

    [SerializeField] public GameObject BtIcon;

    [SerializeField] public GameObject NtIcon;

    public void UpdateCountText(TMP_Text countText, int count)
    {
        countText.SetText(count.ToString());
    }

    public void DisablePerksIcons()
    {
        perksIcons.SetActive(false);
    }
    /// <summary>
    /// Hiding the Bt icon also shows the Nt icon, so the two act as one slot swapping.
    /// </summary>
    public void DisableBtIcon()
    {
        BtIcon.SetActive(false);
        NtIcon.SetActive(true);
    }

    public void DisableNtIcon()
    {
        NtIcon.SetActive(false);
    }

    public void EnableFatalCadenceDisplay()
    {
        fatalCadenceDisplay.SetActive(true);
    }

}
