/*
 * Drives a pooled pickup crate. Each enable picks a random type and matching model, drops the
 * crate to y 2.89, turns on its physics on landing and starts a vanish timer. The first collision
 * with a Tanks-tagged object cancels the timer, applies health, an upgrade or a shield through
 * PlayerTank or BotTank, and deactivates the crate, which DestroyCrate parks at y 70.
 */
using UnityEngine;
using UnityEngine.AI;
using DG.Tweening;

public class Crate : MonoBehaviour
{
    
    public enum CrateType { health, upgrade, shield};

    public CrateType selectedCrate;

    public Vector3 cratePosition;

    public int healthBonus;

    public GameObject[] cratesArray;

    public float secondsToVanish = 5f;

    public GameObject CrateDust;

    public GameObject LightSettings;

    public GameObject miniMap;

    public GameObject crateParticles;

    BoxCollider _boxcollider;

    Rigidbody _rigbody;

    int crateIndex;

    private void OnEnable()
    {
        foreach (GameObject eachObject in cratesArray)
        {
            eachObject.SetActive(false);
        }

        transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);

        // The same random index 0 to 2 picks the type and the model, so cratesArray must hold
        // three models in CrateType order: health, upgrade, shield.
        crateIndex = UnityEngine.Random.Range(0, 3);

        selectedCrate = (CrateType)crateIndex;

        // Physics stays off until the drop tween lands; ActvateDust then makes the body dynamic
        // and the collider solid.
        transform.DOMoveY(2.89f, 0.4f).OnComplete(ActvateDust).SetEase(Ease.InQuart);

        // Starts the vanish timer; a pickup cancels it.
        Invoke("ScaleCrate", secondsToVanish);

        cratesArray[crateIndex].SetActive(true);

        _rigbody = GetComponent<Rigidbody>();

        _boxcollider = GetComponent<BoxCollider>();

        if (LevelGenrator.instance.NightModeStatus() == true)
        {
            LightSettings.SetActive(true);
        }

    }

    void ActvateDust()
    {
        CrateDust.SetActive(true);
        _rigbody.isKinematic = false;
        _boxcollider.isTrigger = false;
        crateParticles.SetActive(true);
        miniMap.SetActive(true);
        
    }

    void ScaleCrate()
    {
        transform.DOScale(0, 0.4f).OnComplete(DestroyCrate).SetEase(Ease.InBack);

    }

    void DestroyCrate()
    {
        CrateDust.SetActive(false);
        // Assumes child index crateIndex is the same object as cratesArray[crateIndex].
        transform.GetChild(crateIndex).gameObject.SetActive(false);
        miniMap.SetActive(false);
        crateParticles.SetActive(false);
        gameObject.SetActive(false);
        // Zero duration moves the crate to y 70 at once, which is where the next OnEnable drop
        // starts from.
        transform.DOMoveY(70f, 0);
    }

    void OnCollisionEnter(Collision collision)
    {
        Transform obj = collision.transform;

        if (obj.tag == "Tanks")
        {
            CancelInvoke("ScaleCrate");

            // A kinematic body and a trigger collider stop further collisions, so one contact
            // gives one pickup.
            _rigbody.isKinematic = true;
            _boxcollider.isTrigger = true;
            switch (selectedCrate)
            {
                case CrateType.health:

                    // Either PlayerTank or BotTank must be on the hit object; otherwise the
                    // BotTank call throws.
                    if (obj.GetComponent<PlayerTank>())
                    {
                        obj.GetComponent<PlayerTank>().AddHealth(healthBonus, true);
                    }
                    else
                    {
                        obj.GetComponent<BotTank>().AddHealth(healthBonus, true);
                    }
                    DestroyCrate();
                    break;

                case CrateType.upgrade:

                    if (obj.GetComponent<PlayerTank>())
                    {
                        // For BotTank, passing 0 raises the level by one, capped at upgradeLevel.
                        obj.GetComponent<PlayerTank>().UpgradeTank(0);
                    }
                    else
                    {
                        obj.GetComponent<BotTank>().UpgradeTank(0);
                    }

                    gameObject.SetActive(false);
                    DestroyCrate();
                    break;

                case CrateType.shield:

                    if (obj.GetComponent<PlayerTank>())
                    {
                        obj.GetComponent<PlayerTank>().ActivateShield();
                    }
                    else
                    {
                        obj.GetComponent<BotTank>().ActivateShield();
                    }
                    DestroyCrate();
                    break;


            }
        }

        if (obj.tag == "Tanks")
        {
            CancelInvoke("tankDestroyerPlane");

            _rigbody.isKinematic = true;
            _boxcollider.isTrigger = true;
            DestroyCrate();
        }
    }
}
