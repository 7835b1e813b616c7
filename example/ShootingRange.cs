/*
 * Builds the scene in code through the stub: each new GameObject joins the engine's object list,
 * and Set fills private serialized fields by name. Weapons share one RecoilSytem and a mask of the
 * enemy and obstacle layers, and the pistol and the disc weapon get object pools. The pistol's
 * pools hold blank inactive prefabs, and the disc pool holds a GenericBullet prefab. Enemies are
 * sphere colliders tagged "Body" and "Head" under an Enemy root. Build must come before the first
 * frame so that every Start sees its fields already set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Builds the shooting range as its scene file would: the sounds, the player with four weapons, an
/// enemy ahead and a second one off to the side behind a wall.
/// </summary>
public class ShootingRange
{
    public const int EnemyLayer = 8;
    public const int ObstacleLayer = 9;

    public Transform Camera;
    public Dictionary<string, GenericWeapon> Weapons = new Dictionary<string, GenericWeapon>();
    public Enemy Enemy;
    public Enemy HiddenEnemy;
    public GameObject Wall;
    public LineRenderer Tracer;
    public ObjectPool DecalPool;

    public static ShootingRange Build()
    {
        var range = new ShootingRange();
        // Shifting 1 by the layer gives each mask bit: enemies is 256, obstacles is 512, targets
        // is 768.
        LayerMask enemies = 1 << EnemyLayer;
        LayerMask obstacles = 1 << ObstacleLayer;
        LayerMask targets = enemies | obstacles;

        var sounds = new GameObject("SoundManager");
        // Clips are named after SoundID's names, which Enum.GetNames lists in value order. With
        // values counting from zero, the clip at (int)id therefore carries id's name, and the stub
        // prints that name.
        AudioClip[] clips = Enum.GetNames(typeof(SoundID)).Select(id => new AudioClip { name = id }).ToArray();
        // The stub runs SoundManager's Awake on AddComponent, so SoundManager.instance is set
        // before any enemy plays a hit sound.
        sounds.AddComponent<SoundManager>().Set("_audioSource", sounds.AddComponent<AudioSource>()).Set("_clips", clips);

        range.Camera = new GameObject("Camera").transform;
        // With the default forward of +z, a straight ray at height 1.6 passes 0.4 above the near
        // body's centre (0, 1.2, 3), inside its 0.5 radius. It misses the head, whose radius is
        // 0.3.
        range.Camera.position = new Vector3(0, 1.6f, 0);
        // The tests expect a RecoilSet kick x of 2 from the hip and 0.5 when aimed, matching
        // _hRecoilX and _aRecoilX.
        RecoilSytem recoil = new GameObject("Recoil").AddComponent<RecoilSytem>()
            .Set("_hRecoilX", 2f).Set("_hRecoilY", 1f).Set("_hRecoilZ", 0.5f)
            .Set("_aRecoilX", 0.5f).Set("_aRecoilY", 0.2f).Set("_aRecoilZ", 0.1f)
            .Set("_snappiness", 6f).Set("_returnSpeed", 2f);

        // Every weapon sits at the same point, uses its own transform as the shoot point and gets
        // its own ParticleSystem. It is registered under its name, which Program's "use" and the
        // tests look up. Set returns T, so callers can chain subtype fields.
        T Weapon<T>(string name, float dmg) where T : GenericWeapon, new()
        {
            var weapon = new GameObject(name);
            weapon.transform.position = new Vector3(0.3f, 1.4f, 0.5f);
            T script = weapon.AddComponent<T>().Set("_dmg", dmg).Set("_targetToShootMask", targets).Set("_recoilSystem", recoil)
                .Set("_particleShoot", weapon.AddComponent<ParticleSystem>()).Set("_shootPoint", weapon.transform);
            range.Weapons[name] = script;
            return script;
        }

        // Prefabs are blank placeholders, kept inactive; the pools copy them.
        GameObject Prefab(string name)
        {
            var prefab = new GameObject(name);
            prefab.SetActive(false);
            return prefab;
        }

        // Each pool gets its own GameObject, named after its prefab.
        ObjectPool Pool(GameObject prefab) => new GameObject(prefab.name + " pool").AddComponent<ObjectPool>().Set("_prefab", prefab);

        GameObject bullet = Prefab("Bullet");
        // Instantiate in the stub copies components, so every pooled bullet carries this
        // TrailRenderer.
        bullet.AddComponent<TrailRenderer>().time = 0.1f;
        // Kept on the range so tests can take a decal straight from the pool.
        range.DecalPool = Pool(Prefab("Decal"));
        Weapon<Pistol>("pistol", 25f).Set("_bulletsPool", Pool(bullet)).Set("_particleCollisionPool", Pool(Prefab("Impact"))).Set("_decalPool", range.DecalPool);

        var tracer = new GameObject("Tracer");
        range.Tracer = tracer.AddComponent<LineRenderer>();
        // The tracer starts inactive. Tests read its position 1 as the rifle ray's end.
        tracer.SetActive(false);
        Weapon<Rifle>("rifle", 20f).Set("_hipsRange", 15f).Set("_adsRange", 30f).Set("_viewAngle", 60f).Set("_rayX", 1f).Set("_rayY", 0.5f)
            .Set("_enemyMask", enemies).Set("_obstacleMask", obstacles).Set("tempLine", range.Tracer);

        // Reach is 3. The tests hit from the camera at z 0 and miss after stepping back to z -1.
        Weapon<MeleeWeapon>("melee", 40f).Set("_distanceToShoot", 3f);

        GameObject disc = Prefab("Disc");
        // The disc prefab moves 20 units a second, about 0.33 a frame at 1/60 s, and does 50
        // damage, so two discs take an enemy's 100 life.
        disc.AddComponent<GenericBullet>().Set("_speed", 20f).Set("_radius", 0.5f).Set("_dmg", 50f).Set("_targetMask", enemies);
        Weapon<VinilloWeapon>("vinillo", 50f).Set("_vinillosPool", Pool(disc));

        // The tag is the part's name, and Enemy.GetDmg compares it with "Head". The layer decides
        // which masks see the collider.
        GameObject Part(string name, Transform parent, Vector3 position, float radius, int layer)
        {
            var part = new GameObject(name) { tag = name, layer = layer };
            part.transform.parent = parent;
            part.transform.position = position;
            part.AddComponent<SphereCollider>().radius = radius;
            return part;
        }

        // Both parts are children of the Enemy root, so GetComponentInParent on a hit collider
        // finds it. At 100 life with a head multiplier of 2, the pistol's 25 kills in four body
        // shots or two head shots.
        Enemy Target(Vector3 position)
        {
            var enemy = new GameObject("Enemy");
            enemy.transform.position = position;
            Part("Body", enemy.transform, position + new Vector3(0, 1.2f, 0), 0.5f, EnemyLayer);
            Part("Head", enemy.transform, position + new Vector3(0, 2f, 0), 0.3f, EnemyLayer);
            return enemy.AddComponent<Enemy>().Set("_life", 100f).Set("_headMultiplier", 2f);
        }

        range.Enemy = Target(new Vector3(0, 0, 3));
        range.HiddenEnemy = Target(new Vector3(6, 0, 8));
        // The wall's centre (3, 1.4, 4) is the midpoint between the camera (0, 1.6, 0) and the
        // hidden enemy's body (6, 1.2, 8), so it stands on that line.
        range.Wall = Part("Wall", null, new Vector3(3, 1.4f, 4), 1f, ObstacleLayer);
        return range;
    }
}
