/*
 * Contract for objects that accept damage as one float amount.
 */
using UnityEngine;

public interface IReciveDamage
{
    void DoDamage(float dmg);
}
