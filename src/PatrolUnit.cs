/*
 * Plays a looping menu scene in which the player's hero patrols between waypoints and trades blows
 * with an enemy, and lets taps on a sheep and a bird start short animations. Initialize places
 * both actors, loads the hero prefab under unitObject through MakeUnit, then starts two
 * coroutines: StartAnimation, which scripts one patrol cycle and then starts the next, and
 * CheckTouchInput, which polls touches each frame. CheckTouchInput calls StopPatrolTouch and ends
 * when the scene or the top layer changes. The sheep and bird flags are shared between the poller
 * and the animation coroutines, so a tap is ignored while that animation still runs.
 */
using UnityEngine;
using System.Collections;
using System.Text;

public class PatrolUnit : MonoBehaviour {

    public Animator unitAnimator;
    public Animator enemyAnimator;
    public Animator sheepAnimator;
    public Animator birdAnimator;

    /// <summary>
    /// Patrol waypoints. StartAnimation reads indices 0 through 6, so at least seven entries are
    /// needed.
    /// </summary>
    public Transform[] patrolPosition;

    public GameObject unitObject;
    public GameObject enemyObject;
    public GameObject sheepObject;
    public GameObject birdObject;

    /// <summary>
    /// Facing scales: the sign of x mirrors the sprite. The hero faces right with a negative x,
    /// while the enemy uses the larger 0.8 magnitude with the opposite sign convention.
    /// </summary>
    private Vector3 unitLeft;
    private Vector3 unitRight;
    private Vector3 enemyLeft;
    private Vector3 enemyRight;

    /// <summary>
    /// Each flag is set while its animation coroutine runs, and CheckTouchInput will not start a
    /// second copy while it is set.
    /// </summary>
    private bool sheepAnimFlag = false;
    private bool birdAnimFlag = false;

    private IEnumerator CheckTouchInput_Routine;
    private IEnumerator Animation_Routine;

    private IEnumerator StartSheepAnim()
    {
        // Holds the touch clip for 2.6 seconds, then returns to idle and clears the flag so the
        // next tap is accepted.
        sheepAnimFlag = true;
        sheepAnimator.Play("sheep_touch");

        yield return new WaitForSeconds(2.6f);
        sheepAnimator.Play("sheep_idle");

        sheepAnimFlag = false;
        yield break;
    }

    private IEnumerator StartBirdAnim()
    {
        // The touch reaction lasts 0.5 s and the flight 1.5 s, then the bird sits. That is about 2
        // s before another tap is accepted.
        birdAnimFlag = true;
        birdAnimator.Play("bird_touch");

        yield return new WaitForSeconds(0.5f);
        birdAnimator.Play("bird_fly");

        yield return new WaitForSeconds(1.5f);
        birdAnimator.Play("bird_sit");

        birdAnimFlag = false;
        yield break;
    }

    public void StopPatrolTouch()
    {
        // The null checks cover a call made before Initialize has created the routines.
        // StopCoroutine is given the same enumerator instances that were started.
        if (CheckTouchInput_Routine != null)
        {
            StopCoroutine(CheckTouchInput_Routine);
        }
        if (Animation_Routine != null)
        {
            StopCoroutine(Animation_Routine);
        }
    }

    public void Initialize()
    {
        unitLeft = new Vector3(0.5f, 0.5f, 1.0f);
        unitRight = new Vector3(-0.5f, 0.5f, 1.0f);
        enemyLeft = new Vector3(-0.8f, 0.8f, 1.0f);
        enemyRight = new Vector3(0.8f, 0.8f, 1.0f);

        unitObject.transform.position = patrolPosition[0].position;
        enemyObject.transform.position = patrolPosition[5].position;

        // Clears the previous cycle and poller so that repeated Initialize calls do not stack
        // coroutines. The enumerator is created here, but its body does not run until
        // StartCoroutine, and by then MakeUnit has assigned unitAnimator.
        StopAllCoroutines();
        Animation_Routine = StartAnimation();

        // 기존 유닛 삭제
        // 현재 유닛이 존재하지 않는 경우는 신규 플레이어. 유닛 순찰 로직은 실행하지 않음
        if (unitObject.transform.childCount > 0)
        {
            // DestroyImmediate removes the previous hero in this same frame, before the
            // replacement is parented to unitObject. Only child 0 is removed.
            DestroyImmediate(unitObject.transform.GetChild(0).gameObject);
        }
        
        GameObject unit = MakeUnit();

        if (unit != null)
        {
            StartCoroutine(Animation_Routine);

            CheckTouchInput_Routine = CheckTouchInput();
            StartCoroutine(CheckTouchInput_Routine);
        }
    }

    private GameObject MakeUnit()
    {
        // The resource path is GS.STR_PREFAB_UNIT_BASE followed by the prefab name for the
        // player's hero. The prefab is instantiated at the origin.
        eHEROPREFAB tempHero = ZCV.m.myUserInfo.GetMyUserInfo().myHero;

        StringBuilder tempSB = new StringBuilder();
        StringBuilder tempCB = new StringBuilder();

        tempCB.Length = 0;
        tempCB.AppendFormat(PrefabInfo.GetHeroPrefabname(tempHero));

        tempSB.Length = 0;
        tempSB.Append(GS.STR_PREFAB_UNIT_BASE);
        tempSB.Append(tempCB);

        GameObject tempLoad = (GameObject)Resources.Load(tempSB.ToString(), typeof(GameObject));

        GameObject unitPrefab = (GameObject)Instantiate(tempLoad, Vector3.zero, Quaternion.identity);

        // With physics switched off, the 2D engine does not move the unit, so its position comes
        // only from StartAnimation.
        unitPrefab.rigidbody2D.isKinematic = true;
        unitPrefab.rigidbody2D.simulated = false;

        // SortingLayerName 지정
        SpriteRenderer[] allSprites = unitPrefab.GetComponentsInChildren<SpriteRenderer>(true);
        
        for (int i = 0; i < allSprites.Length; i++)
        {
            if (allSprites[i].GetComponent<SpriteRenderer>() != null)
            {
                SpriteRenderer target = allSprites[i];

                target.sortingLayerName = "Default";
                // Sorting order comes from world depth at the origin. A sprite at z = -0.5 gets
                // (int)5 + 1 = 6 and one at z = 0 gets 1, so more negative z draws on top.
                target.sortingOrder = (int)(allSprites[i].transform.position.z * -10) + 1;
            }
        }

        // Parenting under unitObject with unit scale and zero offset means the hero follows
        // unitObject's moves and its mirrored scale.
        unitPrefab.transform.parent = unitObject.transform;
        unitPrefab.transform.localScale = Vector3.one;
        unitPrefab.transform.localPosition = Vector3.zero;

        // StartAnimation drives this animator, so it needs the clips idle, move and attack.
        unitAnimator = unitPrefab.GetComponentInChildren<Animator>();

        return unitPrefab;
    }

    private IEnumerator CheckTouchInput()
    {
        // The loop polls once per frame through the yield return null at its end.
        while (true)
        {
            // 메뉴 화면에서만 순찰 유닛 터치 작동
            if (Application.loadedLevelName.Contains("menu"))
            {
                // 메뉴 화면의 MainLayer만
                if (MSing.m.layerController.GetTopLayer_eLAYER() == eLAYER.MAIN)
                {
                    if (Input.touchCount > 0)
                    {
                        // Only the first finger's Began phase counts, so a held touch fires once.
                        if (Input.GetTouch(0).phase == TouchPhase.Began)
                        {
                            Vector2 touchPos = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
                            // A zero direction makes the raycast report only the collider under
                            // the touch point.
                            RaycastHit2D hitInfo = Physics2D.Raycast(touchPos, Vector2.zero);

                            if (hitInfo.collider != null)
                            {
                                if (hitInfo.collider.gameObject != null)
                                {
                                    // Targets are matched by exact GameObject name. A hit on any
                                    // other collider does nothing.
                                    if (string.Compare(hitInfo.collider.gameObject.name, "BlackSheep") == 0)
                                    {
                                        if (sheepAnimFlag == false)
                                        {
                                            StartCoroutine(StartSheepAnim());
                                        }
                                    }
                                    else if (string.Compare(hitInfo.collider.gameObject.name, "YellowBird") == 0)
                                    {
                                        if (birdAnimFlag == false)
                                        {
                                            StartCoroutine(StartBirdAnim());
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Leaving the main layer or the menu scene stops both the patrol animation and
                    // this poller. Only a new Initialize starts them again.
                    StopPatrolTouch();
                    yield break;
                }
            }
            else
            {
                StopPatrolTouch();
                yield break;
            }

            yield return null;
        }
    }

    private IEnumerator StartAnimation()
    {
        // If no animator has been assigned yet, this waits one frame and then continues.
        if (unitAnimator == null)
        {
            yield return new WaitForEndOfFrame();
        }

        float time = 0.0f;
        float timeToMove = 5.0f;

        unitAnimator.Play("idle");
        yield return new WaitForSeconds(1.0f);

        unitAnimator.Play("move");
        unitObject.transform.localScale = unitRight;
        time = 0.0f;
        while (time < 1.0f)
        {
            // Dividing by timeToMove stretches the leg to about 5 seconds. At 60 fps each frame
            // adds 0.0167 / 5 ≈ 0.0033, so the leg takes roughly 300 frames.
            time += Time.deltaTime / timeToMove;
            unitObject.transform.position = Vector3.Lerp(patrolPosition[0].position, patrolPosition[1].position, time);
            yield return null;
        }

        unitAnimator.Play("idle");
        yield return new WaitForSeconds(1.0f);

        unitAnimator.Play("move");
        enemyAnimator.Play("move");

        unitObject.transform.localScale = unitLeft;
        enemyObject.transform.localScale = enemyRight;
        time = 0.0f;
        while (time < 1.0f)
        {
            time += Time.deltaTime / timeToMove;
            unitObject.transform.position = Vector3.Lerp(patrolPosition[1].position, patrolPosition[2].position, time);

            // Both actors lerp with the same parameter, so they reach points 2 and 6 together.
            enemyObject.transform.position = Vector3.Lerp(patrolPosition[5].position, patrolPosition[6].position, time);
            yield return null;
        }

        // 전투중
        unitAnimator.Play("idle");
        // The enemy attacks first and the unit answers 1 second later. The exchange lasts 1.9 s
        // before both move on.
        enemyAnimator.Play("attack");
        yield return new WaitForSeconds(1.0f);

        unitAnimator.Play("attack");
        yield return new WaitForSeconds(0.9f);

        // 우측으로 전진 중. 좌측으로 이동.
        unitAnimator.Play("move");
        enemyAnimator.Play("move");

        enemyObject.transform.localScale = enemyLeft;
        unitObject.transform.localScale = unitLeft;
        time = 0.0f;
        while (time < 1.0f)
        {
            // This leg divides by 1.0, so it takes about one second, five times faster than the
            // 5-second legs. The enemy returns to point 5.
            time += Time.deltaTime / 1.0f;
            unitObject.transform.position = Vector3.Lerp(patrolPosition[2].position, patrolPosition[3].position, time);
            enemyObject.transform.position = Vector3.Lerp(patrolPosition[6].position, patrolPosition[5].position, time);
            yield return null;
        }

        unitAnimator.Play("idle");
        yield return new WaitForSeconds(1.0f);

        unitAnimator.Play("move");

        unitObject.transform.localScale = unitLeft;
        time = 0.0f;
        while (time < 1.0f)
        {
            time += Time.deltaTime / timeToMove;
            unitObject.transform.position = Vector3.Lerp(patrolPosition[3].position, patrolPosition[4].position, time);
            yield return null;
        }

        unitAnimator.Play("idle");
        yield return new WaitForSeconds(1.0f);

        unitAnimator.Play("move");
        unitObject.transform.localScale = unitRight;
        time = 0.0f;
        while (time < 1.0f)
        {
            // The return leg uses twice timeToMove, which is about 10 seconds back to point 0,
            // where the cycle began.
            time += Time.deltaTime / (timeToMove * 2.0f);
            unitObject.transform.position = Vector3.Lerp(patrolPosition[4].position, patrolPosition[0].position, time);
            yield return null;
        }

        unitAnimator.Play("idle");
        yield return new WaitForSeconds(1.0f);

        // Begins the next cycle as a new coroutine. Initialize's StopAllCoroutines ends it along
        // with every other coroutine on this component.
        StartCoroutine(StartAnimation());

        yield break;
    }
}
