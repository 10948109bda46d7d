using System;

/// <summary>
/// Damage one attacker has dealt to a computer stickman since its last check.
/// </summary>
[Serializable]
public class DamageInfomation
{
    public CharacterInformation attacker;
    public float totalDamage;

    public DamageInfomation(CharacterInformation attacker)
    {
        this.attacker = attacker;
    }

    public void Reset()
    {
        totalDamage = 0;
    }
}
