/*
 * Loads a menu item prefab on wake and shows the scroll view; GridRepositon toggles the scroll
 * view off and on before repositioning its UIGrid.
 */
using UnityEngine;

public class InductionManager : MonoBehaviour
{
    public GameObject scrollView;
    public GameObject grid;
    private GameObject objectPrefab;
    private int objectIndex;

    void Awake()
    {
        objectPrefab = Resources.Load("prefab_menu/Induction_Item", typeof(GameObject)) as GameObject;

        scrollView.SetActive(true);
    }

    void Update()
    {

    }

    public void GridRepositon()
    {
        scrollView.SetActive(false);
        scrollView.SetActive(true);

        grid.GetComponent<UIGrid>().Reposition();
        Debug.Log("UIGrid Reposition");
    }
}
