/*
 * Boss carriage that does not fight. On game start it plays the rhino's move animation and slides
 * the squad leader from its spawn position to an off-screen x over a stage-defined playtime, and
 * then the game is lost. Spawn registers the carriage and its animator with the global state and
 * mirrors it horizontally. AttackTint briefly flashes every child sprite red.
 */
using UnityEngine;
using System.Collections;

public class BossCarriage : Unit_G1_SQUIRE
{
    [SpriteEnum(typeof(ZUnitView.eSPRITEBOARD))] public SpriteRenderer[] spriteBossCarriage;
    [ObjectEnum(typeof(ObjectIndex.eBOSSCARTRINO))] public Animator cartRhinoAnim;

    Vector3 initPos;    // init position
    Vector3 targetPos;  // out of view position

    bool isAttackTint = false;

    readonly float OUT_OF_VIEW_X_POSITION = 16f;
    readonly float MOVE_SPEED = 0.5f;
    #region Unity Func
    public override void Spawn(Vector3 position, eSPAWNTYPE spawnType, object param)
    {
        base.Spawn(position, spawnType, param);

        initPos = GetLeaderPosition();
        // Only x changes, so the cart drives straight along its spawn row to x = 16.
        targetPos = new Vector3(OUT_OF_VIEW_X_POSITION, initPos.y, initPos.z);
        isCarriage = true;

        GS.m.bossCartRhinoAnim = cartRhinoAnim;
        GS.m.bossCarriage = this;
        mySquad.isBossCarriage = true;

        // Negating localScale.x mirrors the whole carriage to face the other way.
        Vector3 theScale = thisTransform.localScale;
        theScale.x *= -1;
        thisTransform.localScale = theScale;

        // Replaces the inspector array with every child renderer, inactive ones included, so the
        // tint reaches all parts.
        spriteBossCarriage = GetComponentsInChildren<SpriteRenderer>(true);
    }

    public void AttackTint()
    {
        // The flag blocks a second tint while one is running; it clears after the 0.2 second red
        // flash.
        if (isAttackTint)
            return;

        isAttackTint = true;
        StartCoroutine(StartTint());
    }
    #endregion

    IEnumerator StartTint()
    {
        for (int i = 0; i < spriteBossCarriage.Length; i++)
        {
            spriteBossCarriage[i].color = Color.red;
        }

        yield return new WaitForSeconds(0.2f);

        for (int i = 0; i < spriteBossCarriage.Length; i++)
        {
            spriteBossCarriage[i].color = Color.white;
        }

        isAttackTint = false;
    }

    protected override void ActivatePassive()
    {
    }

    public override void StartGame()
    {
        base.StartGame();
        Debug.Log("START");

        // Range with ints excludes the max, so the obstacle entry is 0 or 1; its playtime sets how
        // long the drive takes.
        int cartRhinoType = UnityEngine.Random.Range(0, 2);
        cartRhinoAnim.Play("move");

        StartCoroutine(StartMove(GS.m.gameManager.stageInfoParser.GetStageObstacle(cartRhinoType).playtime));
    }

    protected override float Attack()
    {
        return 0;
    }

    /// <summary> move cart - time is timeToMove </summary>
    IEnumerator StartMove(float timeToMove)
    {
        Debug.Log("timeToMove : " + timeToMove);
        float time = 0f;
        while (time < 1f)
        {
            // Progress grows by deltaTime/timeToMove. For example, a 30 s playtime at 0.02 s
            // frames adds about 0.00067 per frame. Lerp clamps the final overshoot to targetPos.
            time += Time.deltaTime / timeToMove;
            GetLeader().SetPosition(Vector3.Lerp(initPos, targetPos, time));
            yield return null;
        }

        state = eSTATE.IDLE;
        GS.m.gameManager.LostGame(false, false);
    }

    protected override void FrameUpdate_MovingLeader()
    {

    }
}
