/*
 * Single-shot weapon that fires a pooled projectile instead of dealing damage by raycast. Shoot
 * raycasts only to pick a target point. SetGameObject then takes a GenericBullet from
 * _vinillosPool at the shoot point and starts it toward that point, passing it this weapon.
 * ReturnGameObject puts items back into the same pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class VinilloWeapon : GenericWeapon
{
    [SerializeField] private ObjectPool _vinillosPool;

    private void Start()
    {
        // With one round, every shot empties the magazine and a Reload is needed before the next
        // one.
        _maxOfBullets = 1;
        _ammountOfBullets = _maxOfBullets;
        StartCoroutine(WaitStartFrame());
    }

    public override void Shoot(Transform pointOfShoot)
    {
        if (_ammountOfBullets <= 0) return;

        Vector3 hitPoint = pointOfShoot.position;
        // This raycast deals no damage. It only chooses where the projectile aims, or a point 100
        // units ahead on a miss.
        if (Physics.Raycast(pointOfShoot.position, pointOfShoot.forward, out RaycastHit hit, float.PositiveInfinity, _targetToShootMask))
        {
            hitPoint = hit.point;
        }
        else
        {
            hitPoint += pointOfShoot.forward * 100;
        }
        _recoilSystem.RecoilFire();
        SetGameObject(hitPoint);
        SoundManager.instance.PlaySound(SoundID.CD_SHOT);
        _ammountOfBullets--;
        if (_ammountOfBullets <= 0)
        {
            _canShoot = false;
        }
        EventManager.Trigger("ChangeBulletUI", _ammountOfBullets, _maxOfBullets);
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

    IEnumerator WaitStartFrame()
    {
        yield return new WaitForEndOfFrame();
        EventManager.Trigger("ChangeBulletUI", _ammountOfBullets, _maxOfBullets);
    }

    public override void SetGameObject(Vector3 objective)
    {
        _vinillosPool.GetObject(_shootPoint).GetComponent<GenericBullet>().OnStart(objective, this);
    }

    public override void ReturnGameObject(GameObject item)
    {
        _vinillosPool.ReturnObject(item);
    }
}
