/*
 * Common base for the team auras created here.
 */
using UnityEngine;

public abstract class TeamAura : HeroAura {

    protected TeamAura() 
    {
    }

}
