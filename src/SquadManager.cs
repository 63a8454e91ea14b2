/*
 * Keeps a list of Squad objects for one squad and sends orders to them. SetSquadInfo stores the
 * prefab path, squad type and squad, and MakeObject later hands those values to each Squad it
 * creates, so SetSquadInfo has to run first. Most broadcasts skip members whose IsAlive is false.
 * ActiveSkill, AddExplosionForce, DropMeFromTarget, SetRebirthUnitPosition and a non-hero Respawn
 * reach every member. The skill overload that takes arguments also zooms the camera and spawns an
 * effect at the hero leader when any member fires.
 */
using UnityEngine;

// 구단 리스트 관리 
public class SquadManager : ZObjectManager
{
    protected eSQUADTYPE squadType;                // 병종
    protected eSQUAD squad;                        // 구단
    /// <summary>
    /// Last Squad created by MakeObject; each new object overwrites it.
    /// </summary>
    public Squad tempSquad;
    /// <summary>
    /// Set only through SetSquadInfo and read by IsHero; MakeObject does not pass it on to the
    /// Squads it creates.
    /// </summary>
    protected bool isHeroFlag = false;
    /// <summary>
    /// Found in the children on the first skill call and then reused.
    /// </summary>
    private SquadHero squadHero;

    protected string strUnitPrefabName = "prefab_unit/Unit_W1_PAWN";

    public void SetState(ZObjectBase.eSTATE newState)
    {
        for( int i=0; i<_objectList.Count; i++)
        {
            if( _objectList[i].IsAlive() == true)
                (_objectList[i] as Squad).state = newState;
        }
    }

    public override void KillAll()
    {
        for( int i=0; i<_objectList.Count; i++)
        {
            if( _objectList[i].IsAlive() == true)
                (_objectList[i] as Squad).SetHP(-1000000);
        }
    }

    public void Respawn()
    {
        // Hero managers never respawn; for other managers every member is respawned, dead or
        // alive.
        if( IsHero() == false)
        {
            for( int i=0; i<_objectList.Count; i++)
            {
                (_objectList[i] as Squad).Respawn();
            }
        }
    }

    public void GodMode()
    {
        for( int i=0; i<_objectList.Count; i++)
        {
            if( _objectList[i].IsAlive() == true)
                (_objectList[i] as Squad).GodMode();
        }
    }

    public void SetRageMode()
    {
        for( int i=0; i<_objectList.Count; i++)
        {
            if( _objectList[i].IsAlive() == true)
                (_objectList[i] as Squad).SetRageSkill();
        }
    }

    public void EndRageMode()
    {
        for( int i=0; i<_objectList.Count; i++)
        {
            if( _objectList[i].IsAlive() == true)
                (_objectList[i] as Squad).EndRageSkill();
        }
    }

    public eSQUADTYPE GetSquadType()
    {
        return squadType;
    }

    public eSQUAD GetSquad()
    {
        return squad;
    }

    public bool IsHero()
    {
        return isHeroFlag;
    }

    public virtual void SetSquadInfo( string strPrefab, eSQUADTYPE newSquadType, eSQUAD newSquad, bool isHero = false)
    {
        // Only stored here; Squads already in the list keep their old settings, because values
        // reach a Squad only inside MakeObject.
        strUnitPrefabName = strPrefab;
        squadType = newSquadType;
        squad = newSquad;

        isHeroFlag = isHero;
    }

    protected override void MakeObject(int count)
    {
        for (int i = 0; i < count; i++)
        {
            GameObject newObject = new GameObject();
            // The object name uses _strPrefabName, while the Squad itself is given
            // strUnitPrefabName.
            newObject.name = "Squad_" + _strPrefabName;
            newObject.transform.parent = thisTransform;

            Squad script = newObject.AddComponent<Squad>() as Squad;

            // GetComponent returns the component that was just added, so tempSquad is the same
            // object as script.
            tempSquad = script.GetComponent<Squad>();
            // Called without the hero flag, so SetSquadInfo's isHero value is not passed to the
            // Squad.
            script.SetSquadInfo(strUnitPrefabName, squadType, squad);
            script.Initialize(this, null);
            _objectList.Add(script);
        }
    }

    public void ActiveSkill()
    {
        for( int i=0; i<_objectList.Count; i++)
        {
            (_objectList[i] as Squad).ActiveSkill(false);
        }
    }

    public virtual bool ActiveSkill(int whatSkill, bool isPVPEnemy)
    {
        bool isActiveSkill = false;

        for(int i=0; i<_objectList.Count; i++)
        {
            // |= does not short-circuit, so every member is asked to fire even after one already
            // has; the result is true if any member fired.
            isActiveSkill |= (_objectList[i] as Squad).ActiveSkill(whatSkill, isPVPEnemy);
        }

        if( squadHero == null)
            squadHero = GetComponentInChildren<SquadHero>();

        // The camera zoom and the bubble effect at the leader position happen only when isPVPEnemy
        // is false and at least one member fired.
        if( isActiveSkill == true && isPVPEnemy == false)
        {
 
            GS.m.gameManager.ActiveSkill_CameraZoom();
            ZUtil.SpawnParticle(squadHero.GetLeaderPosition(), "cfx_as/Hero_Bubble");
        }

        return isActiveSkill;
    }

    public void AddExplosionForce()
    {
        for (int i = 0; i < _objectList.Count; i++)
        {
            (_objectList[i] as Squad).AddExplosionForce();
        }
    }

    public void DropMeFromTarget(Squad dropTarget)
    {
        for (int i = 0; i < _objectList.Count; i++)
        {
            Squad squad = _objectList[i] as Squad;

            // Dead members are included, so after this no member keeps dropTarget as its attack
            // target.
            if (squad.attackSquad == dropTarget)
                squad.attackSquad = null;
        }
    }

    public void AddExp(float exp)
    {
        for (int i = 0; i < _objectList.Count; i++)
        {
            if( _objectList[i].IsAlive() == true)
            {
                (_objectList[i] as Squad).AddExp(exp);
            }
        }
    }

    public void AddPower(float power)
    {
        for (int i = 0; i < _objectList.Count; i++)
        {
            if( _objectList[i].IsAlive() == true)
            {
                (_objectList[i] as Squad).squadInfo.AddDamage(power);
            }
        }
    }

    public void SetRebirthUnitPosition()
    {
        for (int i = 0; i < _objectList.Count; i++)
        {
        	(_objectList[i] as Squad).SetRebirthUnitPosition();
        }
    }

    public void SetSkillFx(Squad targetSquad, bool enable)
    {
        targetSquad.SetSkillFx(enable);
    }

    public Squad GetSquadObject(int index)
    {
        // An index at or past the count gives null instead of an exception.
        if (index < _objectList.Count)
            return _objectList[index] as Squad;

        return null;
    }
}
