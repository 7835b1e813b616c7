/*
 * Rifle with a 30-round magazine whose firing mode follows the ADS events. From the hip it damages
 * the first visible enemy inside a cone around the aim direction. While aiming it fires a straight
 * raycast instead. Both modes draw the shot as a line that is hidden 0.2 s later. Shoot handles
 * ammo, recoil, sound and the ChangeBulletUI event, and leaves the hit itself to shootAction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class Rifle : GenericWeapon
{
    /// <summary>
    /// Starts as an empty action, so a shot before Start runs does nothing instead of throwing.
    /// Start and the ADS handlers swap in HipShoot or ADSShoot.
    /// </summary>
    Action shootAction = () => { };
    [SerializeField] private float _hipsRange;
    [SerializeField] private float _adsRange;
    [SerializeField] float _viewAngle;
    [SerializeField] private float _rayX;
    [SerializeField] private float _rayY;
    [SerializeField] LayerMask _enemyMask;
    [SerializeField] LayerMask _obstacleMask;
    [SerializeField] private LineRenderer tempLine;

    Transform _pointOfShoot;
    void Start()
    {
        _maxOfBullets = 30;
        _ammountOfBullets = _maxOfBullets;
        shootAction = HipShoot;
        EventManager.Subscribe("OnADSEnabled", EnableADS);
        EventManager.Subscribe("OnADSDisabled", DisableADS);
        StartCoroutine(WaitStartFrame());
    }

    public override void Shoot(Transform pointOfShoot)
    {
        if (_ammountOfBullets <= 0) return;
        // The round is spent before the mode runs. _pointOfShoot is stored because HipShoot and
        // ADSShoot take no arguments.
        _ammountOfBullets--;
        _pointOfShoot = pointOfShoot;
        shootAction();
        _recoilSystem.RecoilFire();
        if (_ammountOfBullets <= 0)
        {
            _canShoot = false;
        }
        SoundManager.instance.PlaySound(SoundID.ZAP_SHOT);

        EventManager.Trigger("ChangeBulletUI", _ammountOfBullets, _maxOfBullets);
    }

    void HipShoot()
    {
        var hitPoint = FieldOfView();

        tempLine.gameObject.SetActive(true);
        tempLine.SetPosition(0, _shootPoint.position);
        tempLine.SetPosition(1, hitPoint);

        // CancelInvoke clears every pending Invoke on this component, so rapid shots restart the
        // 0.2 s timer and an earlier timer cannot hide the newest line.
        CancelInvoke();
        Invoke("TempTurnOff", 0.2f);
    }

    void TempTurnOff()
    {
        tempLine.gameObject.SetActive(false);
    }
    void ADSShoot()
    {
        Vector3 hitPoint = _pointOfShoot.position;

        if (Physics.Raycast(_pointOfShoot.position, _pointOfShoot.forward, out RaycastHit hit, float.PositiveInfinity, _targetToShootMask))
        {
            hit.collider.GetComponentInParent<Enemy>()?.GetDmg(hit.collider.tag, _dmg);
            hitPoint = hit.point;
        }
            else
        {
            hitPoint += _pointOfShoot.forward * 100;
        }

        tempLine.gameObject.SetActive(true);
        tempLine.SetPosition(0, _shootPoint.position);
        tempLine.SetPosition(1, hitPoint);

        CancelInvoke();
        Invoke("TempTurnOff", 0.2f);
    }

    Vector3 FieldOfView()
    {
        Collider[] overlaps = Physics.OverlapSphere(_pointOfShoot.position, _hipsRange, _enemyMask);
        foreach (var overlap in overlaps)
        {
            Vector3 targetPosition = overlap.transform.position;
            Vector3 directionToTarget = targetPosition - _pointOfShoot.position;
            // Only enemies within half of _viewAngle of the aim direction count. With _viewAngle
            // 60, a target 40 degrees off to the side is skipped.
            if (Vector3.Angle(_pointOfShoot.forward, directionToTarget.normalized) < _viewAngle / 2)
            {
                // Anything on _obstacleMask between the muzzle and the target hides that target,
                // so the loop moves on to the next one.
                if (Physics.Raycast(_pointOfShoot.position, directionToTarget, directionToTarget.magnitude, _obstacleMask))
                {
                    continue;
                }
                else
                {
                    // The first visible target in overlap order takes the damage and becomes the
                    // line's endpoint; the others are left untouched.
                    overlap.GetComponentInParent<Enemy>()?.GetDmg(overlap.tag, _dmg);
                    return overlap.transform.position;
                }
            }
        }
        // With no target, the line ends _hipsRange ahead plus a random world-space X and Y offset,
        // and nothing is damaged.
        return _pointOfShoot.position + _pointOfShoot.forward * _hipsRange + new Vector3(UnityEngine.Random.Range(-_rayX, _rayX), UnityEngine.Random.Range(-_rayY, _rayY), 0);
    }

    void DisableADS(params object[] parameters)
    {
        shootAction = HipShoot;
    }

    void EnableADS(params object[] parameters)
    {
        shootAction = ADSShoot;
    }

    public override void FeedBack(Vector3 hitPoint, RaycastHit hit)
    {
    }

    public override void Reload()
    {
        _ammountOfBullets = _maxOfBullets;
        _canShoot = true;
        SoundManager.instance.PlaySound(SoundID.GUN_RELOAD);
        EventManager.Trigger("ChangeBulletUI", _ammountOfBullets, _maxOfBullets);
    }

    public override void SetGameObject(Vector3 objective)
    {
    }

    public override void ReturnGameObject(GameObject item)
    {
    }

    IEnumerator WaitStartFrame()
    {
        yield return new WaitForEndOfFrame();
        EventManager.Trigger("ChangeBulletUI", _ammountOfBullets, _maxOfBullets);
    }
}
