using UnityEngine;

/// <summary>
/// Base of every weapon: the references the scene sets and the ammo state that the weapons share.
/// </summary>
public abstract class GenericWeapon : MonoBehaviour
{
    [SerializeField] protected float _dmg;
    [SerializeField] protected LayerMask _targetToShootMask;
    [SerializeField] protected RecoilSytem _recoilSystem;
    [SerializeField] protected ParticleSystem _particleShoot;
    [SerializeField] protected ObjectPool _bulletsPool;
    [SerializeField] protected ObjectPool _particleCollisionPool;
    [SerializeField] protected ObjectPool _decalPool;
    [SerializeField] protected Transform _shootPoint;

    protected int _maxOfBullets;
    protected int _ammountOfBullets;
    protected bool _canShoot = true;

    public abstract void Shoot(Transform pointOfShoot);

    public abstract void Reload();

    public abstract void FeedBack(Vector3 hitPoint, RaycastHit hit);

    public abstract void SetGameObject(Vector3 objective);

    public abstract void ReturnGameObject(GameObject item);
}
