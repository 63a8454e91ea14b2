/*
 * Runs the title screen. It starts the ZAdbrix session, fetches the expansion file if it is
 * missing, and plays a timed reveal of the hero, enemy, flash and logo sprites with a screen
 * shake. After the reveal it checks server state before showing the title button. Once the
 * reveal's wait steps are done, Update drifts the hero and enemy objects with the device
 * accelerometer inside a small box around their start positions. A maintenance, blocked-user or
 * version result shows an OK popup whose close opens the market URL from play info; otherwise a
 * tap on the title button loads the main scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TitleLayer : MonoBehaviour
{

    public UIButton     btnGooglePlay;
    public UI2DSprite   spriteGooglePlay;
    public UISprite sprite_BlackAlpha;
    public UISprite sprite_Logo;
    public UISprite sprite_White;
    public UIButton btn_Title;
    public GameObject sprite_Hero;
    public GameObject sprite_Enemy;
    public GameObject[] heroObjects;
    public GameObject[] enemyObjects;
    public GameObject   loading;
    public PopupManager popupManager;
    
    /// <summary>
    /// Per-object step vectors, rebuilt every frame from the accelerometer.
    /// </summary>
    private Vector3[] heroVec;
    private Vector3[] enemyVec;
    /// <summary>
    /// Positions captured in StartTitle after the reveal, used as centres for clamping in Update.
    /// </summary>
    private Vector3[] defaultHeroVec;
    private Vector3[] defaultEnemyVec;

    [SerializeField] private float logoGyroSpeed = 0.1f;
    /// <summary>
    /// Object i moves at charGyrospeed - 0.02 * i, so 0.1, 0.08, 0.06 for the first three.
    /// </summary>
    [SerializeField] private float charGyrospeed = 0.1f;
    /// <summary>
    /// Each object stays within ±0.05 of its captured x and y.
    /// </summary>
    private float moveGap = 0.05f;

    /// <summary>
    /// Update does nothing until StartTitle has captured the default positions.
    /// </summary>
    bool updateFlag = false;

    private float acceleration_X = 0.0f;
    private float acceleration_Y = 0.0f;

    private PlayInfoParser playInfoParser;

    private void Awake()
    {
        ZAdbrix.Init();
        ZAdbrix.StartApplication();
        ZAdbrix.FirstTimeExperience("App_Start");

        if (UISoundSing.m)
        {
        }
    }


    private void        Start()
    {
        ZAdbrix.StartSession();

        //Obb Download
        string expPath = GooglePlayDownloader.GetExpansionFilePath();
        // Without a storage path the error is only logged; with one, the fetch starts when no main
        // expansion file path is found.
        if (expPath == null)
        {
            Debug.LogError("External storage is not available!");
        }
        else
        {
            string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);

            if (mainPath == null)
            {
                GooglePlayDownloader.FetchOBB();
            }
        }


        updateFlag = false;
        // Init starts StartTitle before the arrays below exist. This works because the coroutine
        // does not touch them until after its first 0.5 s wait.
        Init();

		UIEventListener.Get(btn_Title.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnButtonClick);

        heroVec          = new Vector3[heroObjects.Length];
        defaultHeroVec   = new Vector3[heroObjects.Length];
        enemyVec         = new Vector3[enemyObjects.Length];
        defaultEnemyVec  = new Vector3[enemyObjects.Length];

        // Three stored flags, each defaulting to true; index 0 sets background volume and index 1
        // sets effects volume.
        bool[] temp = PlayerPrefsX.GetBoolArray("UISOUND_SETTING", true, 3);
        if (UISoundSing.m.uiSoundManager != null)
        {
            UISoundSing.m.uiSoundManager.VolumeControl_BG(temp[0]);
            UISoundSing.m.uiSoundManager.VolumeControl_SFX(temp[1]);
            UISoundSing.m.uiSoundManager.SetBG(UISOUND.TITLE_WORLDMAP, false);
        }
    }

    
    private void        Init()
    {
        sprite_BlackAlpha.gameObject.SetActive(false);
        sprite_Hero.gameObject.SetActive(false);
        sprite_Enemy.gameObject.SetActive(false);
        sprite_Logo.gameObject.SetActive(false);
        btn_Title.gameObject.SetActive(false);
        sprite_White.gameObject.SetActive(false);

        StartCoroutine(StartTitle());
    }

    /// <summary>
    /// The waits of 0.5, 0.8, 0.7 and 0.3 s add up to 2.3 s before the shake starts and the
    /// positions are captured.
    /// </summary>
    private IEnumerator StartTitle()
    {
        yield return new WaitForSeconds(0.5f);
        sprite_Hero.gameObject.SetActive(true);
        sprite_Enemy.gameObject.SetActive(true);
        
        yield return new WaitForSeconds(0.8f);
        sprite_White.gameObject.SetActive(true);

        yield return new WaitForSeconds(0.7f);
        sprite_BlackAlpha.gameObject.SetActive(true);
        sprite_Logo.gameObject.SetActive(true);

        yield return new WaitForSeconds(0.3f);
        StartCoroutine(StartShakeAnim(1.0f));

        for (int i = 0; i < defaultHeroVec.Length; ++i)
        {
            defaultHeroVec[i] = heroObjects[i].transform.position;
            heroVec[i] = defaultHeroVec[i];
        }

        for (int i = 0; i < defaultEnemyVec.Length; ++i)
        {
            defaultEnemyVec[i] = enemyObjects[i].transform.position;
            enemyVec[i] = defaultEnemyVec[i];
        }

        updateFlag = true;
        
        loading.gameObject.SetActive(true);
        NetSing.m.Reset();

        while (NetSing.m.isReady == false) yield return null;
        if (NetSing.m.adminDataManager.isMaintenance)
        {
            string strMsg = NetSing.m.adminDataManager.strMaintenanceMsg;
            if (string.IsNullOrEmpty(strMsg))
            {
                strMsg = Localization.Get("SERVER_MAINTENANCE");
            }
            popupManager.AddPopupOK(strMsg, PopupCloseDelegate_Update);
        }
        else if (NetSing.m.adminDataManager.IsBlockUser())
        {
            popupManager.AddPopupOK(Localization.Get("YOU_ARE_BLOCKED"),PopupCloseDelegate_Update);
        }
        else if (NetSing.m.adminDataManager.IsVersionOK() == false)
        {
            popupManager.AddPopupOK(Localization.Get("NEED_TO_UPDATE"),PopupCloseDelegate_Update);
        }
        else
        {
            btn_Title.gameObject.SetActive(true);
        }
        loading.gameObject.SetActive(false);
    }

    /// <summary>
    /// timer advances by deltaTime / timeToShake, so the shake lasts about timeToShake seconds.
    /// Each frame the amplitude is multiplied by (1 - timer), for example halved at timer 0.5, so
    /// the shake dies out fast. The position is restored at the end.
    /// </summary>
    private IEnumerator StartShakeAnim(float timeToShake)
    {
        float timer = 0.0f;
        float maxValue = 0.05f;
        Vector3 defaultPos = this.transform.position;
        Vector3 shakePos = defaultPos;

        while (timer < 1.0f)
        {
            float random = Random.Range(-maxValue, maxValue);
            timer += Time.deltaTime / timeToShake;
            shakePos.x = defaultPos.x + random;
            random = Random.Range(-maxValue, maxValue);
            shakePos.y = defaultPos.y + random;
            this.transform.position = shakePos;

            maxValue -= maxValue * timer;
            yield return null;
        }

        this.transform.position = defaultPos;
    }

    private void        Update()
    {
        if (updateFlag)
        {
            acceleration_X = Input.acceleration.x;
            acceleration_Y = Input.acceleration.y;
            
            float deltaTime = Time.deltaTime;

            for (int i = 0; i < heroVec.Length; ++i)
            {
                heroVec[i].x = acceleration_X;
                heroVec[i].y = acceleration_Y;
                // The tilt vector is capped at length 1, then scaled by deltaTime and the
                // per-object speed before the move.
                if (heroVec[i].sqrMagnitude > 1.0f)
                {
                    heroVec[i].Normalize();
                }
                heroVec[i] *= deltaTime;
                heroObjects[i].transform.Translate(heroVec[i] * (charGyrospeed - (i * 0.02f)));
                // The clamp rebuilds the position from x and y only, so z becomes 0.
                heroObjects[i].transform.position = new Vector3(Mathf.Clamp(heroObjects[i].transform.position.x, defaultHeroVec[i].x - moveGap, defaultHeroVec[i].x + moveGap), Mathf.Clamp(heroObjects[i].transform.position.y, defaultHeroVec[i].y - moveGap, defaultHeroVec[i].y + moveGap));
            }
            
            for (int i = 0; i < enemyVec.Length; ++i)
            {
                enemyVec[i].x = acceleration_X;
                enemyVec[i].y = acceleration_Y;
                if (enemyVec[i].sqrMagnitude > 1.0f)
                {
                    enemyVec[i].Normalize();
                }
                enemyVec[i] *= deltaTime;
                enemyObjects[i].transform.Translate(enemyVec[i] * (charGyrospeed - (i * 0.02f)));
                enemyObjects[i].transform.position = new Vector3(Mathf.Clamp(enemyObjects[i].transform.position.x, defaultEnemyVec[i].x - moveGap, defaultEnemyVec[i].x + moveGap), Mathf.Clamp(enemyObjects[i].transform.position.y, defaultEnemyVec[i].y - moveGap, defaultEnemyVec[i].y + moveGap));
            }
        }
    }

    private void        OnButtonClick(GameObject senderObject)
    {
        StartMain();
    }

    private void StartMain()
    {
        btn_Title.gameObject.SetActive(false);

        ZCV.Reset();

        // ZCV.Reset runs before the main scene is loaded, so the scene starts with reset values.
        Application.LoadLevel(ZCV.GetSceneStr(ZCV.eSCENE.MAIN));
    }

    private void PopupCloseDelegate_Update(GameObject sender, int closeData)
    {
        // The parser is created only once, so later popup closes do nothing more.
        if (playInfoParser == null)
        {
            GameObject obj = new GameObject("PlayInfoParser");
            obj.transform.parent = this.transform;
            playInfoParser = obj.AddComponent<PlayInfoParser>();
            playInfoParser.Initialize("data/playinfo");
            StartCoroutine(CheckPlayInfoParserDone());
        }
    }

    IEnumerator CheckPlayInfoParserDone()
    {
        // Polls every frame until play info is parsed, then opens its market URL.
        while (playInfoParser.IsReady() == false)
            yield return null;

        string strUrl = playInfoParser.GetMarketUrl();
        Application.OpenURL(strUrl);
    }

}
