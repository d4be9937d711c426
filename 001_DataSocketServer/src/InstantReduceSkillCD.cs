/*
 * Asks the target selector for heroes relative to the owner, then cuts each one's skill cooldown
 * by round through its asExe.
 */
using System.Collections.Generic;
using UnityEngine;

public class InstantReduceSkillCD : InstantEffect {
    public HeroTargetBase target;
    public int round;

    public override void Execute(HeroParam owner) {
        List<HeroParam> heros = target.TargetList(owner);
        heros.ForEach(ReduceSkillCD);
    }

    private void ReduceSkillCD(HeroParam heroParam) {
        heroParam.asExe.ReduceSkillCD(round);
    }

}
