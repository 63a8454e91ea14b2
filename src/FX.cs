/// <summary>
/// Names effects grouped by character class, by hero variant and by shared events such as level-up
/// and experience. Members take implicit sequential values starting at zero.
/// </summary>
public enum FX
{
    // 전사
    WARRIOR_01,
    WARRIOR_02,
    WARRIOR_03,
    WARRIOR_04,
    WARRIOR_05,

    // 기사
    KNIGHT_01,
    KNIGHT_02,
    KNIGHT_03,
    KNIGHT_04_01,
    KNIGHT_04_02,
    KNIGHT_05,

    // 사냥꾼
    ARCHER_01,
    ARCHER_02,
    ARCHER_04,
    ARCHER_05,

    // 로그
    ROGUE_01,
    ROGUE_02,
    ROGUE_03,
    ROGUE_04,
    ROGUE_05,

    // 로그 연막탄
    ROGUE_SMOKE,

    // 마법사
    MAGE_01_01,
    MAGE_01_02,
    MAGE_02_01,
    MAGE_02_02,
    MAGE_03_01,
    MAGE_03_02,
    MAGE_04,
    MAGE_05_01,
    MAGE_05_02,

    // 성직자
    HEAL_01,
    HEAL_02,
    HEAL_03,
    HEAL_05,

    // 전사 - 히어로
    HERO_WARRIOR_01,
    HERO_WARRIOR_02,
    HERO_WARRIOR_03,

    // 사냥꾼 - 히어로
    HERO_ARCHER_01_01,
    HERO_ARCHER_01_02,
    HERO_ARCHER_02,
    HERO_ARCHER_03_01,
    HERO_ARCHER_03_02,

    // 마법사 - 히어로
    HERO_MAGE_01,
    HERO_MAGE_02,
    HERO_MAGE_03,

    // 방패병 - 히어로
    HERO_GUARD_01,
    HERO_GUARD_02,
    HERO_GUARD_03,

    // 도적 - 히어로
    HERO_ROGUE_01,
    HERO_ROGUE_02,
    HERO_ROGUE_03,

    // 성직자 - 히어로
    HERO_HEAL_01,
    HERO_HEAL_02,
    HERO_HEAL_03,

    /// <summary>
    /// Entries from here on are not tied to any class group.
    /// </summary>
    BOMB_EXPLOSION,
    LEVELUP,

    COMMANDER_ATTACK,
    COMMANDER_HEAL,
    COMMANDER_RAGE,

    EXP,

    TOUCHOFF,

    /// <summary>
    /// MAX equals the number of members before it, currently 61, so inserting a member shifts MAX
    /// and every later value.
    /// </summary>
    MAX,
};
