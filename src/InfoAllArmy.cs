/*
 * Eight parallel per-army arrays of hp, damage, attack time and skill time, matched by position,
 * with fresh copies for each instance.
 */
using UnityEngine;

internal class InfoAllArmy
{
    public float[] allHp = new float[]{150,700,2800,4600,2200,1800,2800,3000};
    public float[] allDamage = new float[]{350, 400, 800, 1800, 680, 1500, 1000,1000};
    public float[] allTimeAttack = new float[] { 1, 0.5f, 0.5f, 1.4f, 0.5f, 1f, 0.3f,1 };
    public float[] allTimeSkill = new float[] {0,38,80,60,50,80,45,5};
}
