/*
 * Challenge bonus level that always reports not bonus, so misses count.
 */
using UnityEngine;

public class ChallengeBonus : BonusLevel
{
    void Awake()
    {
    }

    public override bool IsBonus()
    {
        return false;
    }

    protected override void OnStartGame(object pram)
    {
    }
}
