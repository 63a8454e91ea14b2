/*
 * Derives world-space screen, map and limit sizes from the attached camera's orthographic size,
 * using a fixed 1280x720 design size and a 2816x720 map.
 */
using UnityEngine;

public class ZCamera : MonoBehaviour
{
    private static int DESIGN_WIDTH = 1280;
    private static int DESIGN_HEIGHT = 720;

    private static int MAP_WIDTH = 2816;
    private static int MAP_HEIGHT = 720;

    public Vector2 aspectSCreenSize;
    public Vector2 aspectMapSize;
    public Vector2 aspectFindLimitSize;

    Transform thisTransform;

	// Use this for initialization
	void Start()
    {
        thisTransform = transform;

        Camera cam = GetComponent<Camera>();
        if (null != cam)
        {
            float y = cam.orthographicSize;
            // Example: orthographicSize 3.6 gives screen (6.4, 3.6) and map (6.4 * 2.2, 3.6 * 1) =
            // (14.08, 3.6). The limit is then (14.08 - 8.8, 3.6 - 2) = (5.28, 1.6). Without a
            // Camera, all three stay zero.
            aspectSCreenSize = new Vector2(((float)DESIGN_WIDTH / (float)DESIGN_HEIGHT) * y, y);
            Debug.Log("Screen: " + aspectSCreenSize);

            aspectMapSize = new Vector2(aspectSCreenSize.x * ((float)MAP_WIDTH / (float)DESIGN_WIDTH), aspectSCreenSize.y * ((float)MAP_HEIGHT / (float)DESIGN_HEIGHT));
            Debug.Log("aspectMapSize: " + aspectMapSize);

            aspectFindLimitSize = new Vector2(aspectMapSize.x - 8.8f, aspectMapSize.y - 2f);
            Debug.Log("availableSize: " + aspectFindLimitSize);
        }
    }


    public void DestPositionReset()
    {
        GS.m.gameLayer.touchControl.destPosition = GS.m.gameManager.MAINCAM_ORIGINAL_POSITION;
        GS.m.gameLayer.touchControl.cameraFirstAnim = true;
    }
}
