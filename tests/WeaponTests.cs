/*
 * Tests the weapons end to end against the range that ShootingRange.Build makes, in a fresh scene
 * for each test. The constructor clears the engine and sends the console to a StringWriter so the
 * stub's "sound:" lines can be counted. It then builds the range, collects ChangeBulletUI and
 * RecoilSet payloads and runs one frame. Fire shoots from the camera and then runs one frame, and
 * Look turns the camera toward a point. Assertions read the collected events, the counted sounds,
 * the tracer end and object state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// EventManager and the stand-in's scene are static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays the start's shooting range in a clean scene, through the stand-in's frames.
/// </summary>
public class WeaponTests
{
    readonly ShootingRange _range;
    readonly List<string> _ammo = new List<string>();
    readonly List<Vector3> _kicks = new List<Vector3>();
    readonly StringWriter _console = new StringWriter();

    public WeaponTests()
    {
        // Drops the previous test's objects and routines, so physics and frames see only this
        // range.
        Engine.Clear();
        Console.SetOut(_console);
        _range = ShootingRange.Build();
        EventManager.Subscribe("ChangeBulletUI", p => _ammo.Add($"{p[0]}/{p[1]}"));
        EventManager.Subscribe("RecoilSet", p => _kicks.Add((Vector3)p[0]));
        // This frame runs every Start, giving one ammo entry per weapon before any test body.
        Frames(1);
    }

    void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            Engine.Frame(1 / 60f);
    }

    void Fire(string weapon)
    {
        _range.Weapons[weapon].Shoot(_range.Camera);
        Frames(1);
    }

    void Look(float x, float y, float z) => _range.Camera.forward = (new Vector3(x, y, z) - _range.Camera.position).normalized;

    /// <summary>
    /// Counts whole lines only, so "sound: ENEMY_HIT" is never counted inside "sound: ENEMY_HIT_X".
    /// </summary>
    int Played(string sound) => _console.ToString().Split(Environment.NewLine).Count(line => line == "sound: " + sound);

    Vector3 TracerEnd => _range.Tracer.GetPosition(1);

    [Fact]
    public void EachWeaponShowsItsAmmoAfterTheFirstFrame()
    {
        // The order is Engine.objects order, which is creation order: pistol, rifle, melee, then
        // the disc weapon.
        Assert.Equal(new[] { "12/12", "30/30", "0/0", "1/1" }, _ammo);
    }

    [Fact]
    public void PistolShotHitsKicksAndReturnsItsPooledObjects()
    {
        Fire("pistol");
        Assert.Equal("11/12", _ammo.Last());
        Assert.Equal(2f, _kicks.Single().x);
        // The hit sound comes before the shot sound, and the final newline leaves an empty last
        // entry.
        Assert.Equal(new[] { "sound: ENEMY_HIT", "sound: PISTOL_SHOT", "" }, _console.ToString().Split(Environment.NewLine));
        Frames(70);
        // The decal went onto the hit collider and back to its pool, which hands it out again.
        GameObject decal = _range.DecalPool.GetObject(_range.Camera);
        // The queue hands back the one returned decal, whose parent is the hit part.
        Assert.Equal("Body", decal.transform.parent.tag);
        // A miss leaves no decal in mid-air.
        _range.DecalPool.ReturnObject(decal);
        // (0, 1.6, -3) lies behind the camera, so the shot hits nothing.
        Look(0, 1.6f, -3);
        Fire("pistol");
        Frames(30);
        Assert.False(decal.activeSelf);
    }

    [Fact]
    public void AnEmptyMagazineBlocksFiringUntilReload()
    {
        // Thirteen presses with a twelve-round magazine give only twelve shots.
        for (int i = 0; i < 13; i++)
            Fire("pistol");
        Assert.Equal(12, Played("PISTOL_SHOT"));
        _range.Weapons["pistol"].Reload();
        Fire("pistol");
        Assert.Equal(13, Played("PISTOL_SHOT"));
    }

    [Fact]
    public void ReloadFillsTheMagazineExceptTheMeleeWeapons()
    {
        foreach (string weapon in new[] { "pistol", "rifle", "vinillo", "melee" })
        {
            Fire(weapon);
            _range.Weapons[weapon].Reload();
        }
        Assert.Equal(3, Played("GUN_RELOAD"));
        // Skip(4) drops the startup entries. Each reloadable weapon adds one entry after firing
        // and one after reloading, and melee adds none.
        Assert.Equal(new[] { "11/12", "12/12", "29/30", "30/30", "0/1", "1/1" }, _ammo.Skip(4));
    }

    [Fact]
    public void RifleHipfireHitsTheEnemyInsideItsCone()
    {
        // The ray toward (1, 1.6, 3) passes wide of the body, yet the hit lands at the body's
        // centre, about 20 degrees off forward.
        Look(1, 1.6f, 3);
        Fire("rifle");
        Assert.Equal(1, Played("ENEMY_HIT"));
        Assert.Equal(new Vector3(0, 1.2f, 3), TracerEnd);
    }

    [Fact]
    public void RifleHipfireSkipsAnEnemyBehindAWallOrOutsideTheCone()
    {
        // The wall blocks the line to the hidden enemy, so the tracer ends near the 15 m hip range
        // along forward.
        Look(6, 1.2f, 8);
        Fire("rifle");
        Assert.Equal(0, Played("ENEMY_HIT"));
        Assert.True((TracerEnd - (_range.Camera.position + _range.Camera.forward * 15)).magnitude < 1.2f);
        _range.Wall.SetActive(false);
        Fire("rifle");
        // With the wall gone, the hidden body at about 10 m is within hip range.
        Assert.Equal(new Vector3(6, 1.2f, 8), TracerEnd);
    }

    [Fact]
    public void AimedRifleShootsStraightUntilHipfireIsBack()
    {
        EventManager.Trigger("OnADSEnabled");
        Look(1, 1.6f, 3);
        Fire("rifle");
        Assert.Equal(0, Played("ENEMY_HIT"));
        Look(0, 1.6f, 3);
        Fire("rifle");
        // Aimed straight at height 1.6, the ray meets the body sphere 0.4 above its centre, where
        // the half chord is sqrt(0.25 - 0.16) = 0.3, so it enters at z 2.7.
        Assert.Equal(2.7f, TracerEnd.z, 0.001f);
        EventManager.Trigger("OnADSDisabled");
        Fire("rifle");
        Assert.Equal(new Vector3(0, 1.2f, 3), TracerEnd);
        // Two aimed kicks, then one from the hip.
        Assert.Equal(new[] { 0.5f, 0.5f, 2f }, _kicks.Select(kick => kick.x));
    }

    [Fact]
    public void MeleeHitsOnlyWithinItsDistance()
    {
        Fire("melee");
        Assert.Equal(1, Played("ENEMY_HIT"));
        // One metre further back, the body lies beyond the 3 m reach.
        _range.Camera.position = new Vector3(0, 1.6f, -1);
        Fire("melee");
        Assert.Equal(1, Played("ENEMY_HIT"));
    }

    [Fact]
    public void DiscFliesToTheEnemyHitsOnceAndNeedsAReload()
    {
        Fire("vinillo");
        // The second press is ignored, because the disc weapon's magazine holds one.
        Fire("vinillo");
        Assert.Equal(1, Played("CD_SHOT"));
        Assert.Equal(0, Played("ENEMY_HIT"));
        // At 20 units a second, the disc covers the roughly 3 m well within 60 frames.
        Frames(60);
        // Back in its pool, the disc no longer updates, so it hits once.
        Assert.Equal(1, Played("ENEMY_HIT"));
        _range.Weapons["vinillo"].Reload();
        Fire("vinillo");
        Frames(60);
        // Two discs of 50 damage use up the 100 life.
        Assert.False(_range.Enemy.gameObject.activeSelf);
    }

    [Fact]
    public void RecoilKickIsPickedByTheAimEvents()
    {
        Fire("pistol");
        EventManager.Trigger("OnADSEnabled");
        Fire("pistol");
        Assert.Equal(new[] { 2f, 0.5f }, _kicks.Select(kick => kick.x));
        Assert.InRange(_kicks[0].y, -1f, 1f);
        Assert.InRange(_kicks[1].y, -0.2f, 0.2f);
    }

    [Fact]
    public void EnemyDiesWhenItsLifeReachesZero()
    {
        // Three body shots of 25 leave 25 life. The fourth kills, and the fifth finds no active
        // collider, so it plays no hit sound.
        for (int i = 0; i < 3; i++)
            Fire("pistol");
        Assert.True(_range.Enemy.gameObject.activeSelf);
        Fire("pistol");
        Fire("pistol");
        Assert.Equal(4, Played("ENEMY_HIT"));
        Assert.Equal(1, Played("ENEMY_DEATH"));
    }

    [Fact]
    public void AHeadHitCountsMoreThanABodyHit()
    {
        // Aiming at the head's centre gives 25 x 2 = 50 damage a shot, so two shots kill.
        Look(0, 2, 3);
        Fire("pistol");
        Fire("pistol");
        Assert.Equal(1, Played("ENEMY_DEATH"));
    }
}
