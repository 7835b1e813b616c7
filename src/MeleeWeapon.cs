/*
 * Close-range weapon that hits along a short raycast and uses no ammunition; once the first frame
 * ends it reports an empty 0 of 0 count to the ammo UI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class MeleeWeapon : GenericWeapon
{
    [SerializeField] private float _distanceToShoot;
    // Start is called before the first frame update
    void Start()
    {
        // With zero capacity, the event sent from WaitStartFrame shows 0 of 0.
        _maxOfBullets = 0;
        _ammountOfBullets = _maxOfBullets;
        StartCoroutine(WaitStartFrame());
    }

    public override void Shoot(Transform pointOfShoot)
    {
        // Shoot checks neither ammo nor _canShoot. Reach is capped by _distanceToShoot, and only
        // layers in _targetToShootMask can be hit.
        if(Physics.Raycast(pointOfShoot.position, pointOfShoot.forward,out RaycastHit hit, _distanceToShoot, _targetToShootMask))
        {
            hit.collider.GetComponentInParent<Enemy>()?.GetDmg(hit.collider.tag, _dmg);
        }
    }

    public override void Reload(){}

    IEnumerator WaitStartFrame()
    {
        yield return new WaitForEndOfFrame();
        EventManager.Trigger("ChangeBulletUI", _ammountOfBullets, _maxOfBullets);
    }

    public override void SetGameObject(Vector3 objective)
    {
    }

    public override void ReturnGameObject(GameObject item)
    {
    }

    public override void FeedBack(Vector3 hitPoint, RaycastHit hit)
    {
    }
}
