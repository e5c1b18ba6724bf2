/*
 * Runs one AI character's state machine and keeps the target data its states read. FixedUpdate
 * lets the current AIState Tick and adopts any non-null state it returns. It then refreshes the
 * distance, direction and angle to the target and sets the animator's isMoving flag from the
 * NavMeshAgent. Update drains the recovery timer that attacks set. States call the pivot, rotation
 * and revive helpers, and they check isPerformingAction, which is set here when a pivot starts,
 * before acting.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

public class AICharacterManager : MonoBehaviour
{
    [HideInInspector] public CharacterManager characterManager;
    [HideInInspector] public WorldSoundFX worldSoundFX;
    [HideInInspector] public BossEffectsManager bossEffectsManager;


    [Header("Current State")]
    [SerializeField] AIState currentState;
    [SerializeField] public CharacterManager currentTarget;

    [HideInInspector] public Animator animator;
    [HideInInspector] public AnimatorManager animatorManager;


    // States
    [Header("States")]
    public bool isPerformingAction;
    /// <summary>
    /// DeadState reads these: hasFallen allows a revive to start, and hasRisen returns the AI to
    /// attacking.
    /// </summary>
    public bool hasFallen;
    public bool hasRisen;
    public IdleState idle;
    public CombatStanceState combatStance;
    public AttackState attack;
    public DeadState deadState;

    [Header("Action Recovery")]
    public float actionRecoveryTimer = 0;

    public PursueTargetState pursueTarget;
    [Header("Attack Rotation Speed")]
    public float attackRotationSpeed = 25;

    [Header("Target Information")]
    public float distanceFromTarget;
    public float angleOfTarget;
    public Vector3 targetsDirection;

    [Header("Navmesh Agent")]
    public NavMeshAgent navMeshAgent;

    private void Awake()
    {
        characterManager = GetComponent<CharacterManager>();
        bossEffectsManager = GetComponent<BossEffectsManager>();
        navMeshAgent = GetComponent<NavMeshAgent>();
        animator = GetComponent<Animator>();
        animatorManager = GetComponent<AnimatorManager>();
        worldSoundFX = FindObjectOfType<WorldSoundFX>();

        //Replace the idle and pursue state scriptable objects with new instances of said states 
        idle = Instantiate(idle);
        pursueTarget = Instantiate(pursueTarget);

        currentState = idle;
    }

    private void Update()
    {
        HandleActionRecovery();

    }
    protected void FixedUpdate()
    {
        ProcessStateMachine();
    }

    public void SetHasFallenTrue()
    {
        hasFallen = true;
    }

    public void SetHasRisenTrue()
    {
        hasRisen = true;
    }

    private void ProcessStateMachine()
    {
        // If the state is null or returns itself, currentState is unchanged.
        AIState nextState = currentState?.Tick(this);

        if (nextState != null)
        {
            currentState = nextState;   
        }

        // After the target dies, the distance keeps its last measured value.
        if (!currentTarget.isDead)
        {
            distanceFromTarget = Vector3.Distance(transform.position, currentTarget.transform.position);
        }
        
        if(navMeshAgent.enabled)
        {
            Vector3 targetDestination = navMeshAgent.destination;
            float remainingDistance = Vector3.Distance(targetDestination, transform.position);
            if (remainingDistance > navMeshAgent.stoppingDistance)
            {
                
                if (!currentTarget.isDead)
                {
                    targetsDirection = currentTarget.transform.position - transform.position;
                    angleOfTarget = WorldUtilityManager.instance.GetAngleOfTarget(transform, targetsDirection);
                }
                
                // Between one and five stopping distances, isMoving keeps its old value. Example:
                // with stoppingDistance 2, a destination 7 units away leaves it as it was, and 11
                // units sets it true.
                if (remainingDistance > navMeshAgent.stoppingDistance * 5)
                {
                    animator.SetBool("isMoving", true);
                }
            }
            else
            {
                animator.SetBool("isMoving", false);
            }
        }
        else
        {
            animator.SetBool("isMoving", false);
        }
    }

    public void HandleActionRecovery()
    {
        if (actionRecoveryTimer > 0)
        {
            if (!isPerformingAction)
            {
                actionRecoveryTimer -= Time.deltaTime;
            }
        }
    }

    /// <summary>
    /// Rotates the argument, not this instance, and only while the animator reports movement.
    /// </summary>
    public void RotateTowardsAgent(AICharacterManager aICharacter)
    {
        if (aICharacter.animator.GetBool("isMoving"))
        {
            aICharacter.transform.rotation = aICharacter.navMeshAgent.transform.rotation;
        }
    }

    public void RotateTowardsTargetWhilstAttacking()
    {
        if (currentTarget.isDead) 
        {
            return;
        }
        if (!isPerformingAction) 
        {
            return;
        }

        Vector3 targetDirection = currentTarget.transform.position - transform.position;
        // Flattening y keeps the turn horizontal. A target straight above or below gives a zero
        // vector, which is replaced by forward so LookRotation gets a valid direction.
        targetDirection.y = 0;
        targetDirection.Normalize();

        if (targetDirection == Vector3.zero)
        {
            targetDirection = transform.forward;
        }

        Quaternion newRotation = Quaternion.LookRotation(targetDirection);
        // Slerp clamps its factor. At speed 25 and a 0.02 s step the factor is 0.5, so each call
        // covers half the remaining turn; a factor of 1 or more snaps at once.
        transform.rotation = Quaternion.Slerp(transform.rotation, newRotation, attackRotationSpeed * Time.deltaTime);
    }

    /// <summary>
    /// Only targets behind, 110 to 180 degrees to either side, start a turn. Setting
    /// isPerformingAction makes the states wait while it plays.
    /// </summary>
    public void PivotTowardsTarget()
    {
        if (isPerformingAction)
        {
            return;
        }

        if (angleOfTarget >= 110 && angleOfTarget <= 180)
        {
            animatorManager.PlayTargetActionAnimation("RightTurn 180", true);
            StartCoroutine(KeepTurning());
            isPerformingAction = true;
            return;
        }
        else if (angleOfTarget <= -110 && angleOfTarget >= -180)
        {
            animatorManager.PlayTargetActionAnimation("LeftTurn 180", true);
            StartCoroutine(KeepTurning());
            isPerformingAction = true;
            return;
        }
    }
    /// <summary>
    /// Holds keepTurn on until the target is within 90 degrees of facing or 5 seconds pass,
    /// re-measuring the angle each frame.
    /// </summary>
    private IEnumerator KeepTurning()
    {
        float timer = 5;
        animator.SetBool("keepTurn", true);
        while (animator.GetBool("keepTurn"))
        {   
            timer -= Time.deltaTime;
            targetsDirection = currentTarget.transform.position - transform.position;
            angleOfTarget = WorldUtilityManager.instance.GetAngleOfTarget(transform, targetsDirection);


            if (angleOfTarget >= -90 && angleOfTarget <= 90)
            {
                animator.SetBool("keepTurn", false);
            }
            if(timer <= 0)
            {
                animator.SetBool("keepTurn", false);
            }
            yield return null;
        }
    }

    /// <summary>
    /// Takes about four seconds. After one second, health and isDead are restored and hasFallen is
    /// cleared. After another second, the glow fades while Revive plays, and two seconds later
    /// isMoving is set. GlowWheel runs alongside the first wait, not before it.
    /// </summary>
    public IEnumerator StartRevive()
    {
        currentTarget.isInvincible = false;

        bossEffectsManager.PlaySoundFX(worldSoundFX.WheelShine, 0.3f, true);

        StartCoroutine(bossEffectsManager.GlowWheel(1));
        
        yield return new WaitForSeconds(1);
        characterManager.currentHealth = characterManager.maxHealth;
        characterManager.isDead = false;
       
        hasFallen=false;
  
        
        bossEffectsManager.TurnWheel();
        
        
        yield return new WaitForSeconds(1);
        StartCoroutine(bossEffectsManager.DeglowWheel(3));
        
        animatorManager.PlayTargetActionAnimation("Revive", true);
        yield return new WaitForSeconds(2);
        animator.SetBool("isMoving", true);


        yield return null;
    }
}
