/*
 * Holds the equipped weapon model under this transform and plays equip or swap animations through
 * the parent's AnimatorManager. Swapping destroys the current model and picks the next prefab. A
 * new model appears only when LoadWeapon or ToggleWeaponLoading runs.
 */
using UnityEngine;


public class WeaponModelInstantiationSlot : MonoBehaviour
{
    [HideInInspector]
    public AnimatorManager animatorManager;
    [SerializeField] public GameObject longSword;
    [SerializeField] public GameObject bloodThirster;
    [SerializeField] public GameObject nukeThirster;
    
    public GameObject currentWeaponModel;
    public DamageCollider damageCollider;
    public GameObject currentWeaponModelInstance;

    private void Awake()
    {
        animatorManager = GetComponentInParent<AnimatorManager>();
    }
    public void SwapToBT()
    {
        UnloadWeapon();
        currentWeaponModel = bloodThirster;
        SwapWeapon();
    }
    public void SwapToNT()
    {
        UnloadWeapon();
        currentWeaponModel = nukeThirster;
        SwapWeapon();
    }

    public void UnloadWeapon()
    {
        Destroy(currentWeaponModelInstance);
        damageCollider = null;
    }

    public void LoadWeapon()
    {
        // With worldPositionStays false the model sits at the slot using the prefab's local
        // offsets. The damage collider is looked up in the new model so it matches the weapon in
        // hand.
        currentWeaponModelInstance = Instantiate(currentWeaponModel, transform, false);
        damageCollider = currentWeaponModelInstance.GetComponentInChildren<DamageCollider>();

        
    }

    public void EquipWeapon()
    { 
        animatorManager.PlayTargetActionAnimation("Equip", true, true, true);
    }

    public void DeequipWeapon()
    {
        animatorManager.PlayTargetActionAnimation("Equip", true,true, true);
    }

    public void SwapWeapon()
    {
        animatorManager.PlayTargetActionAnimation("Swap", true, true, true);
    }

    /// <summary>
    /// Flips between having a model and not: with an instance it unloads, otherwise it instantiates
    /// currentWeaponModel.
    /// </summary>
    public void ToggleWeaponLoading()
    {
        
        if (currentWeaponModelInstance)
        {
            UnloadWeapon();
            
        }
        else if (!currentWeaponModelInstance)
        {
            LoadWeapon();
        }
    }
}
