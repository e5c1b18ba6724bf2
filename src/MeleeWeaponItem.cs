/*
 * Adds no fields; it only registers melee WeaponItem assets in the create menu.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Items/Weapons/Melee Weapon")]
public class MeleeWeaponItem : WeaponItem
{
}
