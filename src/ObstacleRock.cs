/*
 * Obstacle whose Start hands its top sprite renderer to ZaxisControl.
 */
using UnityEngine;

public class ObstacleRock : Obstacle {

    public SpriteRenderer topSpriteRenderer = null;

    void Start () {
        ZaxisControl(topSpriteRenderer);
    }
}
