/*
 * Obstacle subtype whose Start hands its top sprite renderer to the base ZaxisControl.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObstacleSandpit : Obstacle {

    public SpriteRenderer topSpriteRenderer = null;

    private Dictionary<Unit, float> targetList = new Dictionary<Unit, float>();

    void Start () {
        ZaxisControl(topSpriteRenderer);
    }
}
