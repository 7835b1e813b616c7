/*
 * Hitscan pistol with a 12-round magazine. Shoot raycasts from the given point, damages any Enemy
 * above the hit collider, and hands the endpoint to FeedBack. FeedBack flies a pooled bullet trail
 * to that point and, on a real hit, leaves a pooled impact particle and a decal. Every shot and
 * every reload republishes the count through the ChangeBulletUI event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Pistol : GenericWeapon
{
    // Start is called before the first frame update
    void Start()
    {
        _maxOfBullets = 12;
        _ammountOfBullets = _maxOfBullets;
        StartCoroutine(WaitStartFrame());
    }

    public override void Shoot(Transform pointOfShoot)
    {
        if (_ammountOfBullets <= 0) return;

        Vector3 hitPoint = pointOfShoot.position;
        if (Physics.Raycast(pointOfShoot.position, pointOfShoot.forward, out RaycastHit hit, float.PositiveInfinity, _targetToShootMask))
        {
            hit.collider.GetComponentInParent<Enemy>()?.GetDmg(hit.collider.tag, _dmg);
            hitPoint = hit.point;
        }
        else
        {
            // A miss still needs a visible endpoint, so the trail heads 100 units along the aim
            // direction.
            hitPoint += pointOfShoot.forward * 100;
        }
        _recoilSystem.RecoilFire();
        // On a miss, hit is the default struct with no collider, and TrailCoroutine checks for
        // that.
        FeedBack(hitPoint, hit);
        SoundManager.instance.PlaySound(SoundID.PISTOL_SHOT);
        _ammountOfBullets--;
        if (_ammountOfBullets <= 0)
        {
            _canShoot = false;
        }
        EventManager.Trigger("ChangeBulletUI", _ammountOfBullets, _maxOfBullets);
    }

    public override void FeedBack(Vector3 hitPoint, RaycastHit hit)
    {
        _particleShoot.Play();
        GameObject bullet = _bulletsPool.GetObject(_shootPoint);
        TrailRenderer trail = bullet.GetComponent<TrailRenderer>();
        // The pooled bullet goes back to its pool after 0.2 s, whether or not its trail has
        // arrived.
        StartCoroutine(TurnOffBullet(bullet));
        StartCoroutine(TrailCoroutine(trail, hitPoint, hit));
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

    IEnumerator TrailCoroutine(TrailRenderer trail, Vector3 target, RaycastHit raycastHit)
    {
        float time = 0;
        var startPosition = trail.transform.position;
        while (time < 1)
        {
            trail.transform.position = Vector3.Lerp(startPosition,
                                                    target, time);
            // Dividing by trail.time makes the flight last that many seconds. With trail.time 0.1
            // at 60 fps, time grows by about 0.167 per frame, so the loop ends after about 6
            // frames.
            time += Time.deltaTime / trail.time;
            yield return null;
        }
        // Snap to the exact target, because the last Lerp step stops short of time 1.
        trail.transform.position = target;
        // A miss has no surface, so it gets no impact and no decal.
        if (raycastHit.collider == null) yield break;
        GameObject particle = _particleCollisionPool.GetObject(trail.transform);
        GameObject decal = _decalPool.GetObject(trail.transform);

        // The decal faces along the surface normal and is lifted 0.01 along it so it sits just
        // above the surface. It is also parented to the hit collider so it follows that object.
        decal.transform.up = raycastHit.normal;
        decal.transform.position += decal.transform.up * 0.01f;
        if (raycastHit.collider != null)
            decal.transform.parent = raycastHit.collider.transform;
        StartCoroutine(TurnOffDecal(decal));
        StartCoroutine(TurnOffCollision(particle));
    }

    IEnumerator TurnOffBullet(GameObject bullet)
    {
        yield return new WaitForSeconds(0.2f);
        _bulletsPool.ReturnObject(bullet);
    }

    IEnumerator TurnOffDecal(GameObject decal)
    {
        yield return new WaitForSeconds(1);
        _decalPool.ReturnObject(decal);
    }

    IEnumerator TurnOffCollision(GameObject particle)
    {
        yield return new WaitForSeconds(0.2f);
        _particleCollisionPool.ReturnObject(particle);
    }
}
