using UnityEngine;

/// <summary>
/// An enemy's root. Its colliders, on it or its children, are tagged by body part, and a "Head" hit
/// counts _headMultiplier times the damage.
/// </summary>
public class Enemy : MonoBehaviour
{
    [SerializeField] private float _life;
    [SerializeField] private float _headMultiplier;

    public void GetDmg(string tag, float dmg)
    {
        _life -= tag == "Head" ? dmg * _headMultiplier : dmg;
        SoundManager.instance.PlaySound(SoundID.ENEMY_HIT);
        if (_life <= 0)
        {
            // Deactivated, its colliders take no more hits.
            SoundManager.instance.PlaySound(SoundID.ENEMY_DEATH);
            gameObject.SetActive(false);
        }
    }
}
