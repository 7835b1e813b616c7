using UnityEngine;

/// <summary>
/// Pooled disc that flies to its objective, damages the first enemy collider within _radius there and
/// hands itself back to the weapon that fired it.
/// </summary>
public class GenericBullet : MonoBehaviour
{
    [SerializeField] private float _speed;
    [SerializeField] private float _radius;
    [SerializeField] private float _dmg;
    [SerializeField] private LayerMask _targetMask;

    Vector3 _objective;
    GenericWeapon _weapon;

    public void OnStart(Vector3 objective, GenericWeapon weapon)
    {
        _objective = objective;
        _weapon = weapon;
    }

    void Update()
    {
        Vector3 toObjective = _objective - transform.position;
        float step = _speed * Time.deltaTime;
        if (toObjective.magnitude > step)
        {
            transform.position += toObjective.normalized * step;
            return;
        }
        transform.position = _objective;
        Collider[] hits = Physics.OverlapSphere(_objective, _radius, _targetMask);
        if (hits.Length > 0)
            hits[0].GetComponentInParent<Enemy>()?.GetDmg(hits[0].tag, _dmg);
        _weapon.ReturnGameObject(gameObject);
    }
}
