/*
 * Declares boss unit types that each reuse an existing unit class's behaviour unchanged, adding
 * nothing of their own.
 */
using UnityEngine;

public class BossKobalo : Unit_H1_ARCHER { }
public class BossLamia : Unit_M1_APPRENTICE { }
public class BossVelorakk : Unit_G1_SQUIRE { }
public class BossLycaeon : Unit_W1_PAWN { }
public class BossMurahkan : Unit_W1_PAWN { }
public class BossPriscus : Unit_M1_APPRENTICE { }
