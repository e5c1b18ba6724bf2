/*
 * Weapon asset data: model prefab, Vbucks requirement, base damage and stamina cost. WeaponManager
 * copies the damage values onto the melee collider.
 */
using UnityEngine;

public class WeaponItem : Item
{
	[Header("Weapon Model")]
	public GameObject weaponModel;

	[Header("Weapon Requirements")]
    public int vBucks;

    [Header("Weapon Base Damage")]
    public int physicalDamage;
    public int magicDamage;

	[Header("Stamina Costs")]
	public int baseStaminaCost = 20;
}
