/*
 * Hides its own GameObject when SetActiveFalse is called.
 */
using UnityEngine;
using HutongGames.PlayMaker;

public class ArrowRain : MonoBehaviour
{

    public void SetActiveFalse()
    {
        gameObject.SetActive(false);
    }

}
