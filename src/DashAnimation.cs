/// <summary>
/// Dash effect that starts hidden after Initialize, becomes visible on Spawn, and calls KillObject
/// when AnimationDone runs.
/// </summary>
public class DashAnimation : ZObject
{ 
    public override void Initialize(ZObjectManagerBase myManager, string strPrefab)
    {
        base.Initialize(myManager, strPrefab);
        gameObject.SetActive(false);
    }

    public void Spawn()
    {
        gameObject.SetActive(true);
    }
    #region Called by Event
    void AnimationDone()
    {
        KillObject();
    }
    #endregion
}
