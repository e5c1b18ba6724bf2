/*
 * Builds the game's five scenes in code, as their scene files would hold them, and registers them
 * in the engine stand-in's build list. Art and sounds are blank placeholders: clips have a name and
 * a length, sprites a name. Serialized private fields are set by name, as the engine's loader sets
 * them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// ArenaScenes hands SceneManager a builder for each scene name. It also keeps the asset table and
/// the reflection helpers, Set and Get, that the host's set command and report use.
/// </summary>
public static class ArenaScenes
{
    /// <summary>
    /// The position in this array is the build index: 0 is MainMenu, which Start loads, and 3 is
    /// ArenaScene.
    /// </summary>
    public static readonly string[] sceneNames = { "MainMenu", "MenuLose", "MenuWin", "ArenaScene", "ArenaSurroundings" };

    /// <summary>
    /// The assets the arena holds, by name, for an animation event's object parameter.
    /// </summary>
    public static readonly Dictionary<string, UnityEngine.Object> assets = new Dictionary<string, UnityEngine.Object>();

    /// <summary>
    /// Each scene is registered with a delegate, so its objects are made only when that scene is
    /// loaded.
    /// </summary>
    public static void Register()
    {
        // The two flags choose the menu: neither for the main menu, hasLost for the lose menu,
        // hasWon for the win menu.
        SceneManager.AddToBuildSettings(sceneNames[0], () => BuildMenu(false, false));
        SceneManager.AddToBuildSettings(sceneNames[1], () => BuildMenu(true, false));
        SceneManager.AddToBuildSettings(sceneNames[2], () => BuildMenu(false, true));
        SceneManager.AddToBuildSettings(sceneNames[3], BuildArena);
        // The surroundings scene holds only a floor collider, 100 by 0.1 by 100.
        SceneManager.AddToBuildSettings(sceneNames[4], () => new GameObject("Floor").AddComponent<Collider>().size = new Vector3(100, 0.1f, 100));
    }

    /// <summary>
    /// Sets a field by name, private and inherited ones included, or else a public property such as
    /// a transform's position; a string is converted to its type, as the inspector does, a Vector3
    /// written as three numbers joined by commas.
    /// </summary>
    public static void Set(object target, string fieldName, object value)
    {
        // A field of any visibility, declared here or inherited, comes first; the property lookup
        // runs only when no field matches and sees public properties only.
        FieldInfo field = Field(target.GetType(), fieldName);
        PropertyInfo property = field == null ? target.GetType().GetProperty(fieldName) : null;
        // Naming neither a field nor a property throws ArgumentException, which the host reports
        // as a wrong value.
        Type type = field?.FieldType ?? property?.PropertyType ?? throw new ArgumentException("no field " + fieldName + " on " + target.GetType().Name);
        // "1,2.5,0" becomes (1, 2.5, 0). With fewer than three parts the index fails and the host
        // reports a wrong value.
        if (value is string text && type == typeof(Vector3))
        {
            float[] xyz = text.Split(',').Select(n => float.Parse(n, CultureInfo.InvariantCulture)).ToArray();
            value = new Vector3(xyz[0], xyz[1], xyz[2]);
        }
        else if (value is string && type != typeof(string))
        {
            // A string is converted with the invariant culture, e.g. "600" for an int or "true"
            // for a bool. Values that are not strings, as the builders pass, are stored as given
            // and must already have the field's exact type.
            value = Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
        if (field != null)
        {
            field.SetValue(target, value);
        }
        else
        {
            property.SetValue(target, value);
        }
    }

    /// <summary>
    /// Uses the same inherited search as Set; the host reads the boss AI's currentState through it.
    /// </summary>
    public static object Get(object target, string fieldName) => Field(target.GetType(), fieldName).GetValue(target);

    /// <summary>
    /// Each type in the chain is asked on its own, because a private field declared on a base type
    /// is not returned when its derived type is asked. The most derived match wins.
    /// </summary>
    static FieldInfo Field(Type type, string fieldName)
    {
        for (; type != null; type = type.BaseType)
        {
            FieldInfo field = type.GetField(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (field != null)
            {
                return field;
            }
        }
        return null;
    }

    /// <summary>
    /// Mono, 44100 samples a second: three seconds gives 132300 samples.
    /// </summary>
    static AudioClip Clip(string name, float seconds = 1) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);

    /// <summary>
    /// Clips("Roll", 3) gives clips named Roll1, Roll2 and Roll3.
    /// </summary>
    static AudioClip[] Clips(string name, int count) => Enumerable.Range(1, count).Select(i => Clip(name + i)).ToArray();

    /// <summary>
    /// SetParent with false keeps the child's local coordinates, so positions set afterwards are
    /// relative to the parent. Passing active false makes the child start hidden.
    /// </summary>
    static GameObject Child(GameObject parent, string name, bool ui = false, bool active = true)
    {
        GameObject child = ui ? GameObject.CreateUI(name) : new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        child.SetActive(active);
        return child;
    }

    /// <summary>
    /// Every menu has one StartButton with two audio sources; only the second is handed to
    /// MenuButton as audioSource2.
    /// </summary>
    static void BuildMenu(bool hasLost, bool hasWon)
    {
        GameObject startButton = new GameObject("StartButton");
        Button button = startButton.AddComponent<Button>();
        startButton.AddComponent<AudioSource>();
        AudioSource secondSource = startButton.AddComponent<AudioSource>();
        MenuButton menuButton = startButton.AddComponent<MenuButton>();
        menuButton.yourButton = button;
        menuButton.hasLost = hasLost;
        menuButton.hasWon = hasWon;
        menuButton.audioSource2 = secondSource;
        menuButton.whine = Clip("Whine", 3);
        menuButton.battleBus = Clip("BattleBus", 5);
        menuButton.wheelTurn = Clip("WheelTurn", 2);
        if (hasWon)
        {
            // Only the win menu gets a white cover.
            menuButton.whiteCover = GameObject.CreateUI("WhiteCover").AddComponent<CanvasGroup>();
        }
    }

    /// <summary>
    /// The player is built before the boss, which takes the player's CharacterManager as its
    /// target. The world effects are built after both, because of the damage asset below.
    /// </summary>
    static void BuildArena()
    {
        GameObject player = BuildPlayer();
        GameObject boss = BuildBoss(player.GetComponent<CharacterManager>());
        new GameObject("PlayerCamera").AddComponent<PlayerCamera>();
        BuildHud();

        // The YouDied pop-up starts inactive and fully transparent and is handed over through a
        // private field.
        GameObject popUps = new GameObject("PopUps");
        GameObject youDied = Child(popUps, "YouDied", true, false);
        youDied.AddComponent<CanvasGroup>().alpha = 0;
        Set(popUps.AddComponent<PlayerUIPopUpManager>(), "youDiedPopUpGameObject", youDied);

        // The world object gets two audio sources; the second plays the songs.
        GameObject world = new GameObject("World");
        world.AddComponent<AudioSource>();
        WorldSoundFX sounds = world.AddComponent<WorldSoundFX>();
        sounds.worldSongSource = world.AddComponent<AudioSource>();
        sounds.SongTracksArray = new[] { Clip("Song1", 3), Clip("Song2", 2), Clip("Song3", 2) };
        sounds.WheelTweak = Clip("WheelTweak");
        sounds.WheelReset = Clip("WheelReset");
        sounds.WheelTurn = Clip("WheelTurn");
        sounds.WheelShine = Clip("WheelShine");
        sounds.BossDeath = Clip("BossDeath");
        sounds.bossAdjust = Clip("BossAdjust");
        sounds.bossSmash = Clip("BossSmash");
        sounds.bossStepsSFX = Clips("BossStep", 3);
        sounds.bossSwooshes = Clips("BossSwoosh", 3);
        sounds.swordSoundsSFX = Clips("SwordSwing", 3);
        sounds.metalDamageSFX = Clips("MetalDamage", 2);
        sounds.physicalDamageSFX = Clips("PhysicalDamage", 3);
        sounds.rollSFX = Clips("Roll", 3);
        sounds.healSFX = Clip("Heal");
        world.AddComponent<WorldUtilityManager>();
        WorldCharacterEffectsManager effects = world.AddComponent<WorldCharacterEffectsManager>();
        // The damage asset finds the player when it is made, so it comes after the player.
        effects.takeDamageEffect = ScriptableObject.CreateInstance<TakeDamageEffect>();
        effects.bloodSplatterVFX = GameObject.CreatePrefab("BloodSplatter");
        effects.metalClashVFX = GameObject.CreatePrefab("MetalClash");

        PlayerManager playerManager = player.GetComponent<PlayerManager>();
        // Each HUD button calls a PlayerManager method directly, so "click StrengthButton" in the
        // host levels strength at once.
        var buttons = new Dictionary<string, Action>
        {
            ["StrengthButton"] = playerManager.LevelStrength,
            ["EnduranceButton"] = playerManager.LevelEndurance,
            ["VitalityButton"] = playerManager.LevelVitality,
            ["PerkButton"] = playerManager.UnlockNextPerk,
            ["WeaponButton"] = playerManager.UnlockNextWeapon,
        };
        foreach (KeyValuePair<string, Action> pair in buttons)
        {
            GameObject.CreateUI(pair.Key).AddComponent<Button>().onClick.AddListener(pair.Value);
        }
    }

    /// <summary>
    /// The ResetActionFlag behaviour sits on the "Empty" state, where the player's action flags are
    /// cleared. Attacks cost 15 stamina and rolls 10, and the starting endurance of 10 and vitality
    /// of 2 match the counters BuildHud shows.
    /// </summary>
    static GameObject BuildPlayer()
    {
        GameObject player = new GameObject("Player");
        player.AddComponent<Animator>().AddStateBehaviour("Empty", ScriptableObject.CreateInstance<ResetActionFlag>());
        player.AddComponent<AudioSource>();
        player.AddComponent<Rigidbody>();
        player.AddComponent<Collider>().size = new Vector3(1, 2, 1);
        player.AddComponent<GravityAirborneToggle>();
        player.AddComponent<CharacterManager>().DeathSoundEffect = Clip("PlayerDeath", 3);
        CharacterEffectsManager effects = player.AddComponent<CharacterEffectsManager>();
        effects.audioSource = player.GetComponent<AudioSource>();
        Set(effects, "Chugjug", Child(player, "Chugjug", false, false));
        player.AddComponent<AnimatorManager>();
        Set(player.AddComponent<InputManager>(), "attackStaminaDamage", StaminaCost(15));
        Set(player.AddComponent<PlayerLocomotion>(), "rollStaminaDamage", StaminaCost(10));
        PlayerManager playerManager = player.AddComponent<PlayerManager>();
        playerManager.endurance = 10;
        playerManager.vitality = 2;
        playerManager.currentStamina = 100;

        // The hand sits half a unit right and one unit up from the player, so sword blades begin
        // there.
        GameObject hand = Child(player, "RightHand");
        hand.transform.localPosition = new Vector3(0.5f, 1, 0);
        WeaponModelInstantiationSlot slot = hand.AddComponent<WeaponModelInstantiationSlot>();
        // The two swords deal 20 and 40 damage. NukeThirster's collider sits on its root, not on a
        // blade child, and it adds no asset to the table.
        slot.longSword = Weapon("LongSword", 20);
        slot.bloodThirster = Weapon("BloodThirster", 40);
        slot.nukeThirster = GameObject.CreatePrefab("NukeThirster");
        slot.nukeThirster.AddComponent<Collider>();
        slot.nukeThirster.AddComponent<NukeWeaponDamageCollider>();
        // The long sword is the starting model.
        slot.currentWeaponModel = slot.longSword;
        return player;
    }

    static TakeStaminaDamage StaminaCost(float amount)
    {
        TakeStaminaDamage cost = ScriptableObject.CreateInstance<TakeStaminaDamage>();
        cost.staminaDamage = amount;
        return cost;
    }

    // A sword prefab: its damage collider sits on a child, switched off until a swing enables it.
    // Every overlap the host begins counts as a trigger, so no trigger flag is kept. The arena holds
    // the sword's weapon asset, with the same damage.
    static GameObject Weapon(string name, float damage)
    {
        // For "LongSword" the blade child is "LongSwordBlade", one unit forward, and the asset is
        // "LongSwordItem". The damage is truncated to an int for the asset.
        GameObject weapon = GameObject.CreatePrefab(name);
        GameObject blade = Child(weapon, name + "Blade");
        blade.transform.localPosition = new Vector3(0, 0, 1);
        DamageColliderOn(blade, damage);
        weapon.AddComponent<WeaponManager>();
        MeleeWeaponItem item = ScriptableObject.CreateInstance<MeleeWeaponItem>();
        item.name = name + "Item";
        item.physicalDamage = (int)damage;
        // Assigning by key replaces an entry of the same name, so building the arena again does
        // not fail on a duplicate key.
        assets[item.name] = item;
        return weapon;
    }

    /// <summary>
    /// The collider starts off; the damage collider sits beside it on the same object.
    /// </summary>
    static MeleeWeaponDamageCollider DamageColliderOn(GameObject gameObject, float damage)
    {
        gameObject.AddComponent<Collider>().enabled = false;
        MeleeWeaponDamageCollider damageCollider = gameObject.AddComponent<MeleeWeaponDamageCollider>();
        damageCollider.physicalDamage = damage;
        return damageCollider;
    }

    /// <summary>
    /// The boss starts 20 units along z, facing negative z toward the origin.
    /// </summary>
    static GameObject BuildBoss(CharacterManager target)
    {
        GameObject boss = new GameObject("Boss");
        boss.transform.position = new Vector3(0, 0, 20);
        boss.transform.rotation = Quaternion.LookRotation(new Vector3(0, 0, -1));
        Animator animator = boss.AddComponent<Animator>();
        // The boss starts in Locomotion, where its ResetActionFlagBoss behaviour sits.
        animator.currentState = "Locomotion";
        animator.AddStateBehaviour("Locomotion", ScriptableObject.CreateInstance<ResetActionFlagBoss>());
        AudioSource audioSource = boss.AddComponent<AudioSource>();
        boss.AddComponent<Collider>().size = new Vector3(2, 4, 2);
        // The agent stops 2 units short of its destination and moves at 3.5 units a second.
        NavMeshAgent agent = boss.AddComponent<NavMeshAgent>();
        agent.stoppingDistance = 2;
        agent.speed = 3.5f;

        CharacterManager character = boss.AddComponent<CharacterManager>();
        character.isBoss = true;
        // The lock-on point is 2 units above the boss; the player camera looks at it while locked
        // on.
        character.maxHealth = 500;
        character.lockOnTransform = Child(boss, "LockOnTransform").transform;
        character.lockOnTransform.localPosition = new Vector3(0, 2, 0);
        BossEffectsManager effects = boss.AddComponent<BossEffectsManager>();
        effects.audioSource = audioSource;
        // The wheel's renderer carries the material whose emission colour the host prints as the
        // glow.
        effects.wheelObject = Child(boss, "Wheel");
        effects.wheelObject.AddComponent<Renderer>();
        boss.AddComponent<AnimatorManager>();

        AICharacterManager ai = boss.AddComponent<AICharacterManager>();
        ai.currentTarget = target;
        ai.idle = ScriptableObject.CreateInstance<IdleState>();
        ai.pursueTarget = ScriptableObject.CreateInstance<PursueTargetState>();
        ai.combatStance = ScriptableObject.CreateInstance<CombatStanceState>();
        // Slash has weight 70 for distances 0 to 4, and Smash weight 30 for 2 to 10, so both
        // ranges cover distances between 2 and 4.
        ai.combatStance.aiCharacterAttacks = new List<AICharacterAttackAction> { Attack("Boss_Slash", 70, 0, 4), Attack("Boss_Smash", 30, 2, 10) };
        ai.attack = ScriptableObject.CreateInstance<AttackState>();
        ai.deadState = ScriptableObject.CreateInstance<DeadState>();

        // The four boss colliders deal 25, 15, 20 and 20 and all start off, each handed over
        // through a private field.
        BossWeaponManager weapons = boss.AddComponent<BossWeaponManager>();
        Set(weapons, "bladeCollider", DamageColliderOn(Child(boss, "BossBlade"), 25));
        Set(weapons, "leftHandCollider", DamageColliderOn(Child(boss, "BossLeftHand"), 15));
        Set(weapons, "rightFootCollider", DamageColliderOn(Child(boss, "BossRightFoot"), 20));
        Set(weapons, "leftFootCollider", DamageColliderOn(Child(boss, "BossLeftFoot"), 20));
        return boss;
    }

    /// <summary>
    /// The asset is named after its animation; attackAnimation is private, so it is set by name.
    /// </summary>
    static AICharacterAttackAction Attack(string animation, int weight, float minimumDistance, float maximumDistance)
    {
        AICharacterAttackAction attack = ScriptableObject.CreateInstance<AICharacterAttackAction>();
        attack.name = animation;
        Set(attack, "attackAnimation", animation);
        attack.attackWeight = weight;
        attack.minimumAttackDistance = minimumDistance;
        attack.maximumAttackDistance = maximumDistance;
        return attack;
    }

    /// <summary>
    /// The HUD is a UI child of PlayerUI. Every bar except the wheel scales its length with stats.
    /// </summary>
    static void BuildHud()
    {
        GameObject ui = new GameObject("PlayerUI");
        ui.AddComponent<PlayerUIManager>();
        GameObject hud = Child(ui, "HUD", true);
        PlayerUIHudManager hudManager = hud.AddComponent<PlayerUIHudManager>();
        Set(hudManager, "healthBar", Bar(hud, "HealthBar", true));
        Set(hudManager, "staminaBar", Bar(hud, "StaminaBar", true));
        Set(hudManager, "bossBar", Bar(hud, "BossBar", true));
        UI_StatBar wheel = Bar(hud, "WheelProgress", false);
        wheel.sliderObject = Child(hud, "WheelImage", true);
        wheel.sliderObject.AddComponent<Image>();
        // Nine sprites, Wheel0 to Wheel8; the host prints the name of the one the wheel image
        // shows.
        wheel.wheelIntervals = Enumerable.Range(0, 9).Select(i => new Sprite { name = "Wheel" + i }).ToArray();
        hudManager.wheelProgress = wheel;
        // The potion and vbucks counters each get a UI_StatBar on the same object as their text.
        Set(hudManager, "potionCount", Counter(hud, "PotionCount").gameObject.AddComponent<UI_StatBar>());
        Set(hudManager, "vbucksCount", Counter(hud, "VbucksCount").gameObject.AddComponent<UI_StatBar>());

        // Each key must match a PlayerUIHudManager field, since Set uses it as the field name.
        // CharacterStatsGroup and UpgradeIcons start at alpha 0, so the host does not list them.
        var groups = new Dictionary<string, float>
        {
            ["BossLongText"] = 1, ["BossShortText"] = 1, ["TutorialText"] = 1,
            ["CharacterStatsGroup"] = 0, ["UpgradeLabels"] = 1, ["UpgradeIcons"] = 0,
        };
        foreach (KeyValuePair<string, float> group in groups)
        {
            CanvasGroup canvasGroup = Child(hud, group.Key, true).AddComponent<CanvasGroup>();
            canvasGroup.alpha = group.Value;
            Set(hudManager, group.Key, canvasGroup);
        }
        // The short text waits off screen until it slides in.
        GameObject.Find("BossShortText").transform.localPosition = new Vector3(-1200, -15.9f, 0);

        // The counters start at 1, 10 and 2. FatalCadenceDisplay, with its count, and NtIcon start
        // inactive; PerksIcons and BtIcon start active.
        GameObject upgrades = Child(hud, "Upgrades", true);
        UI_Upgrades upgradeUI = upgrades.AddComponent<UI_Upgrades>();
        upgradeUI.strengthCount = Counter(upgrades, "StrengthCount", "1");
        upgradeUI.enduranceCount = Counter(upgrades, "EnduranceCount", "10");
        upgradeUI.vitalityCount = Counter(upgrades, "VitalityCount", "2");
        upgradeUI.fatalCadenceDisplay = Child(upgrades, "FatalCadenceDisplay", true, false);
        upgradeUI.fatalCount = Counter(upgradeUI.fatalCadenceDisplay, "FatalCount");
        upgradeUI.perksIcons = Child(upgrades, "PerksIcons", true);
        upgradeUI.BtIcon = Child(upgrades, "BtIcon", true);
        upgradeUI.NtIcon = Child(upgrades, "NtIcon", true, false);
        hudManager.upgradeUI = upgradeUI;
    }

    /// <summary>
    /// A UI_StatBar sits beside its Slider on one object. The multiplier is written 2f because Set
    /// stores values that are not strings unconverted, and the field takes a float.
    /// </summary>
    static UI_StatBar Bar(GameObject hud, string name, bool scaleWithStats)
    {
        GameObject bar = Child(hud, name, true);
        bar.AddComponent<Slider>();
        UI_StatBar statBar = bar.AddComponent<UI_StatBar>();
        Set(statBar, "scaleBarLengthWithStats", scaleWithStats);
        Set(statBar, "widthScaleMultiplier", 2f);
        return statBar;
    }

    /// <summary>
    /// Counters start at "0" unless another text is given.
    /// </summary>
    static TMP_Text Counter(GameObject parent, string name, string shown = "0")
    {
        TMP_Text text = Child(parent, name, true).AddComponent<TMP_Text>();
        text.SetText(shown);
        return text;
    }
}
