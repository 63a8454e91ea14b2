/*
 * Owns one FxObjManager pool per FX value and routes each spawn request to the pool whose list
 * position equals the value's integer. Initialize builds the pools as child objects and sizes each
 * one from the start-count table. It must run before any spawn call, because every route indexes
 * managerList directly. Spawn sets the pool's facing flag, lifts the position by a height chosen
 * per type, and passes on the loop time. SpawnDelegate and SpawnWithFollowObject handle the few
 * types that need a completion callback or a unit to follow. FrameUpdate forwards the tick to
 * every pool.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class FxManager : ZObjectManagerBase
{
    #region STATIC_DEFINE
    public static readonly string STR_BASE_LOCATION_PREFAB_FX = "prefab_fx/";

    #endregion

    /// <summary>
    /// Prefix shared by each pool's GameObject name and the prefab name given to
    /// FxObjManager.Initialize, for example FxPrefab_WARRIOR_01.
    /// </summary>
    public static readonly string STR_PREFAB_PREFIX = "FxPrefab_";

    #region FX_SETUP
    /// <summary>
    /// Filled in enum order by Initialize, so position i serves FX value i only when WARRIOR_01 is
    /// the first enum value.
    /// </summary>
    private List<FxObjManager> managerList = new List<FxObjManager>();

    /// <summary>
    /// Starting pool size for each FX value, indexed by the enum's integer; the trailing comments
    /// mark each row's index range. The array reference is readonly, but SetMakeCount changes its
    /// entries.
    /// </summary>
    private readonly int[] NUN_OF_START_OBJECT = new int[]
	{
        1, 1, 1, 1, 1, 1, 1, 1, 1, 5,  // 00 - 09
        20, 1, 1, 1, 1, 1, 1, 1, 1, 1, // 10 - 19
        1, 1, 1, 1, 1, 1, 1, 1, 3, 3,  // 20 - 29
        1, 1, 1, 5, 1, 1, 1, 1, 1, 1,  // 30 - 39
        1, 1, 1, 1, 1, 1, 1, 1, 1, 1,  // 40 - 49
        1, 1, 1, 1, 1, 2, 1, 1, 1, 10, // 50 - 59
        1,                             // 60
    };
    #endregion

    /// <summary>
    /// Changes a start count. Only pools built by a later Initialize call read the new value.
    /// </summary>
    public void SetMakeCount(FX fxType, int newValue)
    {
        NUN_OF_START_OBJECT[(int)fxType] = newValue;
    }

    // 유닛에 붙어서 움직이면서 사라지는 FX 전용 인터페이스 - 2013-08-13
    public void SpawnWithFollowObject(Vector3 position, FX fxType, float looptime, Unit followObject)
    {
        // Logs the position on every call, before the type is checked.
        Debug.LogWarning("SpawnWithFollowObject: " + position);
        // Only these three types have a follow route. Each forwards to its own pool, which spawns
        // a pooled FxObject that tracks the given unit.
        switch (fxType)
        {
            case FX.KNIGHT_03:
                managerList[(int)FX.KNIGHT_03].SpawnWithFollowObject(position, fxType, looptime, followObject);
                break;
            case FX.KNIGHT_05:
                managerList[(int)FX.KNIGHT_05].SpawnWithFollowObject(position, fxType, looptime, followObject);
                break;
            case FX.WARRIOR_04:
                managerList[(int)FX.WARRIOR_04].SpawnWithFollowObject(position, fxType, looptime, followObject);
                break;
            default:
                // Any other type trips the assert and spawns nothing.
                ZDebug.Assert(false, "What are you thinking about?");
                break;
        }
    }

    // 일반적으로 사용되는 Spawn 과 달리, FxObject 와 관련된 인터페이스. - 2013-07-16
    public void SpawnDelegate(Vector3 position, FX fxType, OnVoidDelegate doneDelegate_)
    {
        // Routes these four effects to their pools, which pass doneDelegate_ down to
        // FxObject.Spawn. Any other type trips the assert and spawns nothing.
        switch (fxType)
        {
            case FX.MAGE_05_01:
                position.y += 1f;
                managerList[(int)FX.MAGE_05_01].Spawn(position, doneDelegate_);
                break;
            case FX.MAGE_01_01:
                managerList[(int)FX.MAGE_01_01].Spawn(position, doneDelegate_);
                break;
            case FX.MAGE_02_01:
                managerList[(int)FX.MAGE_02_01].Spawn(position, doneDelegate_);
                break;
            case FX.MAGE_03_01:
                managerList[(int)FX.MAGE_03_01].Spawn(position, doneDelegate_);
                break;
            default:
                ZDebug.Assert(false, "What are you thinking about?");
                break;
        }
    }

    // 방향있는 FX를 뿌리기 위한 - 2014-05-12
    public void SpawnDirection(Vector3 position, FX fxType, bool isLeft, float looptime = 0.0f)
    {
        // isLeft is passed on so the effect is spawned facing the requested side.
        Spawn(position, fxType, looptime, isLeft);
    }

    /// <summary>
    /// Default spawn route for most effects. looptime matters only to types whose FxObject
    /// schedules its own end, and isLeft mirrors the effect horizontally.
    /// </summary>
    public void Spawn(Vector3 position, FX fxType, float looptime = 0.0f, bool isLeft=false)
    {
        // Boxed here and unboxed as a float in FxObject.Spawn for MAGE_04, HERO_ARCHER_03_01 and
        // HERO_MAGE_03, which end after this many seconds.
        object param = looptime;

        // Set on the pool before spawning, because the spawned FxObject reads the pool's flag
        // rather than an argument. The flag stays until the next call for this type, and it is set
        // even for the types that assert below.
        managerList[(int)fxType].SetFxLeft(isLeft);

        switch (fxType)
        {
            // Each case shifts the position so that the effect sits relative to the unit's origin.
            // Example: ARCHER_01 at (2, 0, 0) spawns at (1.2, 0.8, 0).
            case FX.ARCHER_01:
                position.x -= 0.8f;
                position.y += 0.8f;
                managerList[(int)fxType].Spawn(position, 1, eSPAWNTYPE.DEFAULT, param);
                break;
            case FX.ARCHER_02:
                position.y += 0.5f;
                managerList[(int)fxType].Spawn(position, 1, eSPAWNTYPE.DEFAULT, param);
                break;
            case FX.ARCHER_05:
                position.y += 0.5f;
                managerList[(int)fxType].Spawn(position, 1, eSPAWNTYPE.DEFAULT, param);
                break;
            case FX.WARRIOR_02:
                position.y += 0.8f;
                managerList[(int)fxType].Spawn(position, 1, eSPAWNTYPE.DEFAULT, param);
                break;
            case FX.WARRIOR_03:
                position.y += 0.5f;
                managerList[(int)fxType].Spawn(position, 1, eSPAWNTYPE.DEFAULT, param);
                break;
            case FX.WARRIOR_05:
                managerList[(int)fxType].Spawn(position, 1, eSPAWNTYPE.DEFAULT, param);
                break;
            case FX.MAGE_04:
                // MAGE_04 needs a nonzero loop time, because its FxObject uses that time to
                // schedule its end.
                ZDebug.Assert(looptime != 0.0f);
                position.y += 1f;
                managerList[(int)fxType].Spawn(position, 1, eSPAWNTYPE.DEFAULT, param);
                break;
            case FX.HEAL_05:
                position.y += 1f;
                managerList[(int)fxType].Spawn(position, 1, eSPAWNTYPE.DEFAULT, param);
                break;
            case FX.HERO_ARCHER_01_01:
                position.y += 1f;
                managerList[(int)fxType].Spawn(position, 1, eSPAWNTYPE.DEFAULT, param);
                break;
            case FX.HERO_ARCHER_01_02:
                position.y += 0.5f;
                managerList[(int)fxType].Spawn(position, 1, eSPAWNTYPE.DEFAULT, param);
                break;
            case FX.HERO_ARCHER_03_01:
                ZDebug.Assert(looptime != 0.0f);
                managerList[(int)fxType].Spawn(position, 1, eSPAWNTYPE.DEFAULT, param);
                break;
            case FX.HERO_WARRIOR_01:
                position.y += 1.5f;
                managerList[(int)fxType].Spawn(position, 1, eSPAWNTYPE.DEFAULT, param);
                break;
            case FX.HERO_WARRIOR_02:
                position.y += 0.5f;
                managerList[(int)fxType].Spawn(position, 1, eSPAWNTYPE.DEFAULT, param);
                break;
            case FX.HERO_WARRIOR_03:
                position.y += 0.5f;
                managerList[(int)fxType].Spawn(position, 1, eSPAWNTYPE.DEFAULT, param);
                break;
            case FX.HERO_GUARD_01:
                position.y += 1f;
                managerList[(int)fxType].Spawn(position, 1, eSPAWNTYPE.DEFAULT, param);
                break;
            case FX.HERO_GUARD_02:
                position.y += 1.5f;
                managerList[(int)fxType].Spawn(position, 1, eSPAWNTYPE.DEFAULT, param);
                break;
            case FX.ROGUE_SMOKE:
                position.y += 0.8f;
                managerList[(int)fxType].Spawn(position, 1, eSPAWNTYPE.DEFAULT, param);
                break;
            case FX.HERO_ROGUE_01:
                position.y += 0.8f;
                managerList[(int)fxType].Spawn(position, 1, eSPAWNTYPE.DEFAULT, param);
                break;
            case FX.HERO_ROGUE_02:
                position.y += 0.8f;
                managerList[(int)fxType].Spawn(position, 1, eSPAWNTYPE.DEFAULT, param);
                break;
            case FX.HERO_ROGUE_03:
                position.y += 0.8f;
                managerList[(int)fxType].Spawn(position, 1, eSPAWNTYPE.DEFAULT, param);
                break;
            case FX.ROGUE_02:
                position.y += 0.5f;
                managerList[(int)fxType].Spawn(position, 1, eSPAWNTYPE.DEFAULT, param);
                break;
            case FX.ROGUE_04:
                position.y += 0.5f;
                managerList[(int)fxType].Spawn(position, 1, eSPAWNTYPE.DEFAULT, param);
                break;
            case FX.ARCHER_04:
                position.y += 1f;
                managerList[(int)fxType].Spawn(position, 1, eSPAWNTYPE.DEFAULT, param);
                break;
            case FX.HERO_MAGE_01:
                position.y += 1.5f;
                managerList[(int)fxType].Spawn(position, 1, eSPAWNTYPE.DEFAULT, param);
                break;
            case FX.HERO_MAGE_02:
                position.y += 1.3f;
                managerList[(int)fxType].Spawn(position, 1, eSPAWNTYPE.DEFAULT, param);
                break;
            case FX.HERO_MAGE_03:
                position.y += 3f;
                managerList[(int)fxType].Spawn(position, 1, eSPAWNTYPE.DEFAULT, param);
                break;
            case FX.HERO_HEAL_01:
                position.y += 0.7f;
                managerList[(int)fxType].Spawn(position, 1, eSPAWNTYPE.DEFAULT, param);
                break;
            case FX.HERO_HEAL_03:
                position.y += 0.8f;
                managerList[(int)fxType].Spawn(position, 1, eSPAWNTYPE.DEFAULT, param);
                break;
            case FX.LEVELUP:
                position.y += 0.5f;
                managerList[(int)fxType].Spawn(position, 1, eSPAWNTYPE.DEFAULT, param);
                break;
            // Following effects go through SpawnWithFollowObject; here they assert and spawn
            // nothing.
            case FX.WARRIOR_04:
            case FX.KNIGHT_05:
                ZDebug.Assert(false, "USE SpawnWithFollowObject");
                break;
            case FX.BOMB_EXPLOSION:
                position.y += 0.5f;
                managerList[(int)fxType].Spawn(position, 1, eSPAWNTYPE.DEFAULT, param);
                break;
            default:
                // Unlisted types spawn at the given position with a null parameter. Any type that
                // unboxes a loop time must therefore have its own case above.
                managerList[(int)fxType].Spawn(position, 1, eSPAWNTYPE.DEFAULT, null);
                break;
        }
    }

    /// <summary>
    /// Builds one pool per FX value, from WARRIOR_01 up to but not including MAX. Each call appends
    /// a new set of pools to managerList, so it is meant to run once.
    /// </summary>
    public void Initialize()
    {
        StringBuilder strBuilder = new StringBuilder();
        GameObject tempObject;
        FxObjManager tempManager;

        for (FX type = FX.WARRIOR_01; type < FX.MAX; type++)
        {
            strBuilder.Length = 0;
            strBuilder.Append(STR_PREFAB_PREFIX);
            strBuilder.Append(type.ToString());

            // Parented under this manager, so all pools share its transform.
            tempObject = new GameObject(strBuilder.ToString());
            tempObject.transform.parent = thisTransform;
            tempManager = tempObject.AddComponent<FxObjManager>();
            tempManager.SetType(type);
            tempManager.Initialize(strBuilder.ToString(), NUN_OF_START_OBJECT[(int)type]);

            managerList.Add(tempManager);
        }
    }
    /// <summary>
    /// Ticks the base manager first, then every pool in creation order.
    /// </summary>
    public override void FrameUpdate()
    {
        base.FrameUpdate();
        for (int i = 0; i < managerList.Count; i++)
        {
            managerList[i].FrameUpdate();
        }
    }
}
