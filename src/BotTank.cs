/*
 * Drives an AI tank on a NavMesh. Every 0.2 s FindClosestEnemy scans GameManager's tank and crate
 * lists and sets the in-range flags and targets. Each FixedUpdate, MoveAgent turns those flags
 * into chasing, crate collection, wandering or a retreat from an edge, according to
 * botSelectedtype. BotTurrent drives aiming through RotateTowardObject, which starts the Fire
 * animation, and Fire launches shells from a pool built in Awake. currentLevel picks the turret,
 * muzzle, model, size and speed in use, shieldActive gates damage, and zero health runs Death,
 * which stops the timers and destroys the object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using DG.Tweening;
using UnityEngine.UI;

public class BotTank : MonoBehaviour
{
    //Declaration of Agent settings

    #region agent variables

    public LayerMask ground_layers;
    public float edgeDetectorRadius = 0.1f;
    public float randomMoveDistance = 5f;
    public float detectEnemyDistance = 2f;
    Vector3 targetPosition;
    public float turnSpeed = 5f;
    public TankPrefs tankPrefs;


    #endregion

    // Declaration of pooler and shell particle effect &fire point 
    #region Pooler & Particles

    public GameObject shellParticles;
    public GameObject LightSettings;
    #endregion

    [Space(20)]
    [Header("AI agent Settings")]
    [Space(5)]
    public float wanderRadius;
    /// <summary>
    /// FindClosestEnemy compares this and crateRange with squared distances, so 25 means within 5
    /// units; nothing at a squared distance of 200 or more (about 14.1 units) is ever picked.
    /// </summary>
    public float attackRange;
    public NavMeshAgent agent;
    public float timer;
    public bool enemyInrange;
    
    public GameObject enemyObject;
    public bool crateInRange;
    public float crateRange;
    public GameObject crateObject;
    
    public bool followingEnemy;
    /// <summary>
    /// Repeat period in seconds for NextFollowSwitcher; a medium bot alternates between periods of
    /// this length spent chasing enemies and periods spent collecting crates or wandering.
    /// </summary>
    public float followRate;
    public GameObject tankCoin;


    public enum BotType
    { easy, medium, hard, training};
    public BotType botSelectedtype;

    public bool nextfollow;

    
    /// <summary>
    /// Filled in Awake from the RemainingBlocks object's children; the edge branches pick from it
    /// with Random.Range(0, Count), so it needs at least one entry.
    /// </summary>
    public List<Vector3> remainingBlocksPositions;

    public bool onEdge;
    private Rigidbody tankRigidBody;


    [Space(20)]
    [Header("Color Settings")]
    [Space(5)]

    public Transform[] customizableObject;

    [Header("Flag Settings")]

    public GameObject flagObject;
    public Texture tankFlag;
    public MeshRenderer flagMeshRenderer;

    [Space(20)]
    [Header("Upgrade Settings")]
    [Space(5)]

    public int currentLevel;
    public int upgradeLevel;
    public float[] upgradeSizes;
    public GameObject[] upgradeObjects;
    public float[] upgradeTankSpeed;
    public ParticleSystem TankUpgradeEffect;


    // Declaration of the health parameters

    #region Health variables
    [Space(20)]
    [Header("Health Manager Settings")]
    [Space(5)]
    public float health = 100f;
    public Image tankHealthFill;
    public GameObject radar;
    public ParticleSystem TankDestroyParticles;
    public ParticleSystem TankHealEffect;
    public GameObject TankSmoke;

    #endregion


    //Shield Settings
    #region Shield Variables


    [Header("Shield Settings")]
    public int shieldTime;
    bool shieldActive;
    public GameObject ShieldObject;

    #endregion

    // Declaration of Turrets
    [Space(20)]
    [Header("Turrent Settings")]
    [Space(5)]

    #region turrents

    public bool turrentActive;
    public Transform[] tankTurrent;
   /// <summary>
   /// Multiplied by Time.deltaTime as a Lerp factor: at 0.02 s it is 2, and Quaternion.Lerp clamps
   /// anything above 1, so turret moves finish in one step.
   /// </summary>
   private readonly float turrent_speed = 100f;
    public Transform[] tankTurrentEnd;
    public ParticleSystem turrentParticles;

    public float speedShell;
    public bool isShooting;

    [SerializeField] public bool isFacingEnemy = false;
    public float shootWait = 0.5f;
    private Animator _anim;

    #endregion


    //ShellPooler Settings
    #region Shell Pooler Settings
    [Space(20)]
    [Header("ShellPooler Settings")]
    [Space(5)]
    public int shellPoolerAmount = 10;
    public GameObject shell;

    List<GameObject> shells;
    #endregion

    private void Awake()
    {
        shells = new List<GameObject>();

        for (int i = 0; i < shellPoolerAmount; i++)
        {
            GameObject obj = Instantiate(shell);
            obj.SetActive(false);
            // Shells are parented to the tankPrefs transform rather than to this object, and they
            // start inactive so Fire can tell free ones by activeInHierarchy.
            obj.transform.parent = tankPrefs.transform;
            shells.Add(obj);
        }

        tankRigidBody = transform.GetComponent<Rigidbody>();

        for(int i = 0; i<GameObject.FindWithTag("RemainingBlocks").transform.childCount; i++)
        {
            remainingBlocksPositions.Add(GameObject.FindWithTag("RemainingBlocks").transform.GetChild(i).position);
        }

    }

    void Start()

    {
        if (LevelGenrator.instance.NightModeStatus() == true)
        {
            LightSettings.SetActive(true);
        }

        Color TankColor = tankPrefs.GetColor();
        _anim = transform.GetComponent<Animator>();

        int randomInvoke;

        if (customizableObject.Length > 0)
        {
            foreach (Transform eachObject in customizableObject)
            {
                eachObject.GetComponent<MeshRenderer>().material.color = TankColor;
            }
        }

        // Random.Range with ints excludes the maximum, so both repeating calls start after 0 to 3
        // whole seconds, staggering bots spawned together.
        randomInvoke = UnityEngine.Random.Range(0, 4);
        InvokeRepeating(nameof(NextFollowSwitcher), randomInvoke, followRate);
        InvokeRepeating(nameof(FindClosestEnemy), randomInvoke, 0.2f);

        // Flag data comes from the parent's TankPrefs, so this object needs a parent carrying that
        // component; without a flag, the flag object is destroyed.
        if (transform.parent.GetComponent<TankPrefs>().flagHolder == true)
        {
            flagObject.SetActive(true);
            tankFlag = transform.parent.GetComponent<TankPrefs>().tankFlag;
            flagMeshRenderer.materials[0].mainTexture = tankFlag;
        }
        else
        {
            Destroy(flagObject);
        }
    }

    void NextFollowSwitcher()
    {
        nextfollow = !nextfollow;
    }

    public void SetOnEdge()
    {
        if (!onEdge)
        {
            Invoke(nameof(StopEdge), 3f);
            onEdge = true;
        }
    }

    public void StopEdge()
    {
        onEdge = false;
    }


    void FixedUpdate()
    {
        // BotTurrent clears turrentActive when a collider leaves its trigger, so the turret eases
        // back to rest each step until a tank is seen again.
        if (turrentActive == false)
        {
            ResetTankTurrent();
        }

        // isDead is set true whenever the bot cannot move, which includes the time before
        // gameStart and after DisableAgent, not only death.
        if (health > 0 && agent.enabled == true && GameManager.instance.gameStart == true)
        {
            
            MoveAgent();
            _anim.SetBool("isDead", false);
        }
        else
        {
            _anim.SetBool("isDead", true);
        }
    }
    #region Agent System

    /// <summary>
    /// Picks the destination for this physics step; hard and medium bots prefer an in-range crate
    /// over the enemy, and the onEdge branch runs last so its destination replaces any set earlier.
    /// </summary>
    public void MoveAgent()
    {
        switch (botSelectedtype)
        {
            case BotType.hard:

                if (enemyInrange == true && enemyObject != null && crateInRange == false && onEdge == false)
                {
                    float distance = Vector3.Distance(enemyObject.transform.position, transform.position);
                    agent.SetDestination(enemyObject.transform.position);

                    if (distance <= agent.stoppingDistance)
                    {
                        RotateTowards(enemyObject.transform);
                    }
                }

                if (crateObject!=null && crateInRange == true && onEdge == false)
                {
                    // Stopping distance 0 makes the agent drive onto the crate, since pickup
                    // happens in Crate's OnCollisionEnter; 5 keeps it short of enemies.
                    agent.stoppingDistance = 0;
                    agent.SetDestination(crateObject.transform.position);
                }
                else if (onEdge == false)
                {
                    agent.stoppingDistance = 5;
                }

                // The 5.5 threshold sits just above the stopping distance of 5, so a bot that has
                // halted short of its previous point counts as arrived and gets a new wander
                // point.
                if (agent.remainingDistance < 5.5 && !enemyInrange && agent.enabled == true && crateInRange == false && onEdge == false)
                {
                    Vector3 point = RandomNavSphere(transform.position, wanderRadius, -1);

                    agent.SetDestination(point);
                }

                if (onEdge == true)
                {
                    agent.SetDestination(remainingBlocksPositions[UnityEngine.Random.Range(0, remainingBlocksPositions.Count)]);
                }
                break;

            case BotType.medium:

                // Medium bots chase only while nextfollow is true; in the other half of the cycle,
                // or whenever a crate is in range, they collect crates or wander.
                if (nextfollow == true && crateInRange == false && onEdge == false)
                {
                    if (enemyInrange == true && enemyObject != null)
                    {
                        float distance = Vector3.Distance(enemyObject.transform.position, transform.position);
                        agent.SetDestination(enemyObject.transform.position);

                        if (distance <= agent.stoppingDistance)
                        {
                            RotateTowards(enemyObject.transform);
                        }
                    }

                    if (agent.remainingDistance < 5.5 && enemyInrange == false)
                    {
                        Vector3 point = RandomNavSphere(transform.position, wanderRadius, -1);

                        agent.SetDestination(point);
                    }
                }
                else if(onEdge == false)
                {

                    if (crateObject != null && crateInRange == true)
                    {
                        agent.stoppingDistance = 0;
                        agent.SetDestination(crateObject.transform.position);
                    }
                    else
                    {
                        agent.stoppingDistance = 5;
                    }



                    if (agent.remainingDistance < 5.5 && crateInRange == false)
                    {
                        Vector3 point = RandomNavSphere(transform.position, wanderRadius, -1);

                        agent.SetDestination(point);
                    }

                   
                }
                if (onEdge == true)
                {
                    agent.SetDestination(remainingBlocksPositions[UnityEngine.Random.Range(0, remainingBlocksPositions.Count)]);
                }
                break;

            // Easy bots never chase enemies or crates; they only wander and retreat from edges,
            // though BotTurrent still makes them aim and fire.
            case BotType.easy:
                if (agent.remainingDistance < 5.5 && onEdge == false)
                {
                    Vector3 point = RandomNavSphere(transform.position, wanderRadius, -1);

                    agent.SetDestination(point);
                }
                if (onEdge == true)
                {
                    agent.SetDestination(remainingBlocksPositions[UnityEngine.Random.Range(0, remainingBlocksPositions.Count)]);
                }
                break;

            case BotType.training:
                // Training bots wander and ignore onEdge, and RotateTowardObject never starts the
                // Fire animation for them.
                if (agent.remainingDistance < 5.5)
                {
                    Vector3 point = RandomNavSphere(transform.position, wanderRadius, -1);

                    agent.SetDestination(point);
                }
                break;
        }
    }

    /// <summary>
    /// Offsets origin by a random point up to dist away in any direction, vertical included, and
    /// returns the nearest NavMesh point within dist of it; -1 as area mask allows every area.
    /// </summary>
    public static Vector3 RandomNavSphere(Vector3 origin, float dist, int layermask)
    {
        NavMeshHit navHit;
        Vector3 randomDirection = UnityEngine.Random.insideUnitSphere * dist;

        randomDirection += origin;
        NavMesh.SamplePosition(randomDirection, out navHit, dist, layermask);

        return navHit.position;
    }



    #endregion

    #region Tank Turrent Functions
    public void SetTurrentInactive()
    {
        turrentActive = false;
    }

    void Death()
    {
        CancelInvoke(nameof(FindClosestEnemy));
        _anim.SetTrigger("death");
        agent.enabled = false;

        transform.tag = "DeadTank";
        for (int i = 0; i < shellPoolerAmount; i++)
        {
            shells[i].SetActive(false);
        }

        radar.SetActive(false);
        TankSmoke.SetActive(true);
        gameObject.layer = 15;
        CancelInvoke(nameof(NextFollowSwitcher));
        tankCoin.transform.position = new Vector3(transform.position.x, TankDestroyParticles.transform.position.y, transform.position.z);
        tankCoin.SetActive(true);

        // Destroy takes effect at the end of the frame, so ApplyDamage still runs AddKills or
        // SubtractPlayers with this object after Death returns.
        Destroy(gameObject);
    }

    #region Turrent Controls
    public void RotateTowardObject(Transform target)
    {
        if(health >0)
        {
            turrentActive = true;
            Vector3 direction = (target.position - tankTurrent[currentLevel].transform.position);
            // RotateTowards turns the current forward at most 1 radian (about 57 degrees) toward
            // the target per call, and only the yaw of the result is kept, so the turret stays
            // level.
            Quaternion tankTurrentRotation = Quaternion.LookRotation(Vector3.RotateTowards(tankTurrent[currentLevel].transform.forward, direction, 1f, 0f));
            tankTurrent[currentLevel].transform.rotation = Quaternion.Lerp(tankTurrent[currentLevel].transform.rotation, Quaternion.Euler(0, tankTurrentRotation.eulerAngles.y, 0), turrent_speed * Time.deltaTime);

            isFacingEnemy = true;

            if(!isShooting && health > 0 && botSelectedtype != BotType.training)
            {
                isShooting = true;
                _anim.SetTrigger("Fire");
            }
        }
    }

    public void ResetTankTurrent()
    {
        tankTurrent[currentLevel].transform.localRotation = Quaternion.Lerp(tankTurrent[currentLevel].transform.localRotation, Quaternion.identity, turrent_speed * Time.deltaTime);
        isShooting = false;
        isFacingEnemy = false;
    }

	/// <summary>
	/// Launches the first inactive pooled shell from the current muzzle. The shell is pushed along
	/// the muzzle's forward with speedShell as force but is rotated like the hull; when every shell
	/// is active, nothing fires.
	/// </summary>
	public void Fire()
    {
        for (int i = 0; i < shellPoolerAmount; i++)
        {
            if (shells[i].activeInHierarchy == false && health > 0)
            {
                shells[i].transform.position = tankTurrentEnd[currentLevel].transform.position;
                shells[i].transform.rotation = transform.rotation;
                shells[i].SetActive(true);


                shells[i].GetComponent<Rigidbody>().isKinematic = false;
                shells[i].GetComponent<Rigidbody>().AddForce(tankTurrentEnd[currentLevel].forward * speedShell);
                turrentParticles.Play();

                break;


            }
        }
     }
    
    public void ResetShooting()
    {
        isShooting = false;
    }


    #endregion

    #endregion

    #region Enemy Detection
    /// <summary>
    /// Finds the nearest other tank and the nearest active crate by squared distance, with both
    /// minimums starting at 200, then sets the in-range flags. Example: a tank 4 units away has
    /// squared distance 16, so with attackRange 25 it becomes enemyObject.
    /// </summary>
    public void FindClosestEnemy()
    {
        List<GameObject> objectsList = GameManager.instance.tankList;
        List<GameObject> crateList = GameManager.instance.crateList;

        GameObject closest = null;
        GameObject closestCrate = null;
        float distance = 200;
        float crateMinDistance = 200;
        Vector3 position = transform.position;
        int listSize = objectsList.Count;

        for (int i = 0; i < listSize; i++)
        {
            if (objectsList[i] != transform.gameObject)
            {
                if (objectsList[i] != null)
                {
                    Vector3 diff = objectsList[i].transform.position - position;
                    float curDistance = diff.sqrMagnitude;
                    if (curDistance < distance)
                    {
                        closest = objectsList[i];
                        distance = curDistance;
                    }
                }
            }
        }


        for (int i = 0; i < crateList.Count; i++)
        {
            if (crateList[i].activeInHierarchy == true)
            {
                Vector3 diff = crateList[i].transform.position - position;
                float curDistance = diff.sqrMagnitude;
                if (curDistance < crateMinDistance)
                {
                    closestCrate = crateList[i];
                    crateMinDistance = curDistance;
                }

            }
        }

        if (distance <= attackRange)
        {
            enemyInrange = true;
            enemyObject = closest;


        }
        else
        {
            enemyInrange = false;
            enemyObject = null;

        }

        if (crateMinDistance <= crateRange)
        {
            crateInRange = true;
            crateObject = closestCrate;

        }
        else
        {
            crateInRange = false;
           crateObject = null;
        }
    }
    #endregion

    private void RotateTowards(Transform target)
    {
        // Rotate towards specific object !!
        Quaternion _lookRotation = Quaternion.LookRotation((target.position - transform.position).normalized);
        // Slerp factor 20 * deltaTime turns the hull a fraction of the remaining angle per call:
        // at 0.02 s that fraction is 0.4, so 90 degrees left becomes 54.
        transform.rotation = Quaternion.Slerp(transform.rotation, _lookRotation, Time.deltaTime * 20);

    }

    #region Disable Tank Agent Manager
    public void DisableAgent()
    {
        if (agent.enabled == true)
        {
            // isStopped may only be set on an active agent, so it comes before disabling; the
            // enabled check skips repeated calls.
            agent.isStopped = true;
            agent.enabled = false;
        }
    }
    #endregion

    #region Health Manager

	/// <summary>
	/// Damage is ignored when the tank is dead, or when the shield is up and a killer tank was given;
	/// damage with a null source (ApplDamageAfterTime) goes through the shield.
	/// </summary>
	public void ApplyDamage (int damage, TankPrefs tankKillParent)
    {
        // The killer check uses Unity's object truth test, so a destroyed killer also counts as no
        // source and the hit passes the shield.
        if (shieldActive == true && tankKillParent)
        {

        }
        else if (health > 0)
        {
            health -= damage;
            tankHealthFill.fillAmount = health / 100f;

            if (health <= 0)
            {
                TankDestroyParticles.transform.position = new Vector3(transform.position.x, TankDestroyParticles.transform.position.y, transform.position.z);
                TankDestroyParticles.Play();
                Death();
                // With a killer, the kill and this bot's level go to its AddKills; otherwise
                // GameManager is told to drop this player.
                if (tankKillParent)
                {
                    tankKillParent.AddKills(currentLevel, gameObject);
                }
                else
                {
                    GameManager.instance.SubtractPlayers(gameObject);
                }


            }
            else
            {
                _anim.SetTrigger("Hit");
                _anim.SetBool("isHit", true);
            }
        }


    }

    public void ResetHit()
    {
        _anim.SetBool("isHit", false);
        isShooting = false;
    }

    /// <summary>
    /// Caps health at 100 (80 + 50 gives 100) and refreshes the bar; the heal effect plays only for
    /// crate pickups.
    /// </summary>
    public void AddHealth(int healthToAdd, bool fromCrate)
    {
        health += healthToAdd;

        if (health > 100)
        {
            health = 100;
        }

        tankHealthFill.fillAmount = health / 100f;

        if (fromCrate == true)
        {
            TankHealEffect.Play();
        }
    }
    #endregion

    /// <summary>
    /// Always heals 50 and plays the upgrade effect, but raises the level only while currentLevel
    /// is below upgradeLevel and killedTankLevel does not exceed upgradeLevel.
    /// </summary>
    public void UpgradeTank(int killedTankLevel)
    {
        AddHealth(50, false);
        TankUpgradeEffect.Play();
        
        if (killedTankLevel <= upgradeLevel && currentLevel < upgradeLevel)
        {
            upgradeObjects[currentLevel].SetActive(false);

            // Adds the killed tank's level, then one more, clamped to upgradeLevel. Example with
            // upgradeLevel 2: from level 0 a crate (0) gives 1; from level 1 a kill of level 2
            // gives 1 + 2 + 1 = 4, clamped to 2.
            currentLevel = (killedTankLevel + currentLevel);

            if(killedTankLevel> currentLevel)
            {
                currentLevel = killedTankLevel + 1;
                 if (currentLevel > upgradeLevel)
                 {
                    currentLevel = upgradeLevel;
                 }
            }
            else
            {
                currentLevel++;
                if (currentLevel > upgradeLevel)
                {
                    currentLevel = upgradeLevel;
                }
            }
            

            upgradeObjects[currentLevel].SetActive(true);

            
            turrentParticles.transform.SetParent(tankTurrentEnd[currentLevel].transform);
            turrentParticles.transform.localPosition = Vector3.zero;
            turrentParticles.transform.localRotation = Quaternion.identity;

            transform.DOScale(upgradeSizes[currentLevel], 1f).SetEase(Ease.OutBounce);

            agent.speed = upgradeTankSpeed[currentLevel];

            for (int i = 0; i < shellPoolerAmount; i++)
            {
                shells[i].GetComponent<ShellActivator>().UpgradeDamage();
            }
            
        }
    }


    #region tankShield

    /// <summary>
    /// Restarts the full shieldTime on every pickup: the running timer is stopped by name and
    /// started again, which works because it was started by name.
    /// </summary>
    public void ActivateShield()
    {
        ShieldObject.transform.localScale = new Vector3(6, 6, 6);

        if (shieldActive == false)
        {
            StartCoroutine("ShieldReset");
        }
        else
        {
            StopCoroutine("ShieldReset");

            StartCoroutine("ShieldReset");
        }

        ShieldObject.SetActive(true);

    }

    IEnumerator ShieldReset()
    {
        shieldActive = true;
        yield return new WaitForSeconds(shieldTime);
        // shieldActive clears before the 0.2 s shrink tween, so hits that land while the shield
        // shrinks already get through.
        shieldActive = false;
        ShieldObject.transform.DOScale(0, 0.2f).SetEase(Ease.InBack).OnComplete(() =>
        {
            ShieldObject.SetActive(false);

        });
    }
    #endregion
    /// <summary>
    /// Deals a full 100 with no killer, so it bypasses the shield, kills a bot at 100 health or
    /// less, and removes it through SubtractPlayers.
    /// </summary>
    public void ApplDamageAfterTime()
    {
        ApplyDamage(100, null);
    }
}
