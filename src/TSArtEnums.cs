/*
 * Groups art-related enums; the names of HumanAct members are used as Animator trigger names by
 * TSsetTrigger.
 */
using UnityEngine;

public class TSArtEnums {

    public enum GameObjectName
    {
        LightingKit,
        Hero
    }

    public enum HumanAct
    {
        WALK,
        DEAD,
        IDLE,
        ATTACK,
        APPEAR,
        DISPEAR,
        RUN,
        CHEER,
    }
}
