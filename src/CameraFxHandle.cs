/*
 * Drives the main orthographic camera to frame two tracked transforms, zooming out when they are
 * far apart and clamping the view inside the bounds of the map tagged "MAP". SetP must run first,
 * because it fetches the map, the camera and the child CameraShake before it turns tracking on, so
 * Update does nothing until then. ShowP1 and ShowP2 make the camera frame only one transform until
 * ResetShow is called, and the shake methods forward to the child component.
 */
using DG.Tweening;
using UnityEngine;

public class CameraFxHandle : SingletonMono<CameraFxHandle>
{
    private Camera mainCamera;

    private CameraShake cameraShake;
    private Transform cameraTransform;
    private Transform player1;

    private Transform player2;
    private bool isTracking = false;
    private float maxHeight;
    private float maxWidth;
    private float zoomHeightLimit;
    private float zoomWidthLimit = 180f;

    private MapInfo mapInfo;
    private Vector3 targetPosition;

    private float targetSize;
    private bool showP1Only;
    private bool showP2Only;

    public void ShakeShort()
    {
        cameraShake.ShakeShort();
    }

    public void ResetShow()
    {
        showP1Only = false;
        showP2Only = false;
    }

    void Update()
    {
        if (isTracking)
        {
            FollowTargets();
        }
    }

    private void FollowTargets()
    {
        Vector3 p1 = player1.position;
        Vector3 p2 = player2.position;
        if (showP1Only)
        {
            p2 = p1;
        }
        else if (showP2Only)
        {
            p1 = p2;
        }

        // The wider size is chosen when either gap exceeds its limit; on a 1920x1080 screen the
        // height limit is 180*1080/1920 = 101.25, so a vertical gap of 110 picks size 175.
        float h = Mathf.Abs(p1.y - p2.y);
        float w = Mathf.Abs(p1.x - p2.x);
        if (h > zoomHeightLimit || w > zoomWidthLimit)
        {
            targetSize = 175f;
        }
        else
        {
            targetSize = 130f;
        }

        // These checks use the current size rather than the target, so they follow the zoom while
        // it eases in.
        float viewHeight = mainCamera.orthographicSize * 2f;
        float viewWidth = viewHeight * Screen.width / Screen.height;
        Vector3 point = (p1 + p2) / 2f;

        // If the second transform lies more than half a view width from the camera, the centre is
        // moved so the first transform sits 5 units inside the opposite edge; vertically the
        // margin is 20.
        float offsetx = p2.x;
        if (Mathf.Abs(offsetx - cameraTransform.position.x) > viewWidth / 2f)
        {
            if (p1.x > p2.x)
            {
                point.x = p1.x - viewWidth / 2f + 5f;
            }
            else
            {
                point.x = p1.x + viewWidth / 2f - 5f;
            }
        }

        float offsety = p2.y;
        if (Mathf.Abs(offsety - cameraTransform.position.y) > viewHeight / 2f)
        {
            if (p1.y > p2.y)
            {
                point.y = p1.y - viewHeight / 2f + 20f;
            }
            else
            {
                point.y = p1.y + viewHeight / 2f - 20f;
            }
        }

        // Keeps the bottom edge at most 60 below ground and the top edge at most 20 above sky; the
        // sky clamp runs last, so it wins when the map is shorter than the view.
        offsety = point.y - viewHeight / 2f - (mapInfo.ground - 60f);
        if (offsety < 0)
        {
            point.y = point.y - offsety;
        }

        offsety = point.y + viewHeight / 2f - (mapInfo.sky + 20f);
        if (offsety > 0)
        {
            point.y = point.y - offsety;
        }

        // The same clamp horizontally, with 20 units of slack and the right edge taking
        // precedence.
        offsetx = point.x - viewWidth / 2f - (mapInfo.left - 20f);
        if (offsetx < 0)
        {
            point.x = point.x - offsetx;
        }

        offsetx = point.x + viewWidth / 2f - (mapInfo.right + 20f);
        if (offsetx > 0)
        {
            point.x = point.x - offsetx;
        }

        point.z = -30f;
        targetPosition = point;
        mainCamera.orthographicSize = Mathf.Lerp(mainCamera.orthographicSize, targetSize, Time.deltaTime * 7f);
        // The position moves at most 10 units per frame, while the size eases at a rate scaled by
        // frame time.
        cameraTransform.position = Vector3.MoveTowards(cameraTransform.position, targetPosition, 10f);
    }

    public void ShowP1()
    {
        showP1Only = true;
        showP2Only = false;
    }


    public void SetP(Transform p1_, Transform p2_)
    {
        mapInfo = GameObject.FindGameObjectWithTag("MAP").GetComponent<MapInfo>();
        cameraTransform = transform;
        targetPosition = transform.position;
        targetSize = 130f;
        mainCamera = Camera.main;
        cameraShake = GetComponentInChildren(typeof(CameraShake)) as CameraShake;
        zoomHeightLimit = zoomWidthLimit * Screen.height / Screen.width;

        player1 = p1_;
        player2 = p2_;
        showP1Only = false;
        showP2Only = false;
        isTracking = true;
    }

    public void ShakeNormal()
    {
        cameraShake.Shake();
    }

    public void ShowP2()
    {
        showP1Only = false;
        showP2Only = true;
    }
}
