/*
 * Maps a finger position inside a stretched UI rect to a point in the room view, and maps a room
 * point back into that rect. Screen coordinates are scaled into a fixed reference canvas of
 * 750×1334, or 1536×2048 after SetCanvanTouch(true), and then adjusted by the rect's offsets. The
 * result is passed through the room camera, and a downward raycast decides whether the camera
 * follow target moves there. WordPos runs the mapping in the opposite direction.
 */
using UnityEngine;

public class JumpRoomByFingerTouch : Singleton<JumpRoomByFingerTouch>
{
    bool deviceipda = false;
    float canvanWide = 750f;
    float canvanheight = 1334f;
    /// <summary>
    /// Screen size is captured once, when the singleton is built, and is used only for the aspect
    /// comparison in currentwhProportion.
    /// </summary>
    float currentWide;
    float currentheight;
    public JumpRoomByFingerTouch()
    {
        currentWide = Screen.width;
        currentheight = Screen.height;
    }
    /// <summary>
    /// Picks the reference canvas size; if this is never called, isTouchInCollider and WordPos use
    /// the 750×1334 defaults.
    /// </summary>
    public void SetCanvanTouch(bool ipadnot)
    {
        deviceipda = ipadnot;
        if (ipadnot)
        {
            canvanWide = 1536f;
            canvanheight = 2048f;
        }
        else
        {
            canvanWide = 750f;
            canvanheight = 1334f;
        }
    }

    float whProportion()
    {
        return canvanheight / canvanWide;
    }
    float currentwhProportion()
    {
        return currentheight / currentWide;
    }


    Vector3 uiPosGet(Vector3 pos,RectTransform rect,Camera camera)
    {
        Vector2 vec ;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, pos, camera, out vec);
        Vector3 res = new Vector3(vec.x, vec.y, 0);
        return res;
    }

    public bool isTouchInCollider(Vector2 pos, RectTransform rect,Camera roomcamera)
    {
        bool isEnter = false;
        // x is scaled by the width ratio. y is divided by the height the screen would have at the
        // reference aspect (Screen.width × canvanheight/canvanWide), so both axes share one scale.
        // E.g. on a 1125×2436 screen with a 750×1334 canvas, the y range 0..2001 px maps to
        // 0..1334.
        pos = new Vector2(pos.x / Screen.width * canvanWide, pos.y / (Screen.width * whProportion()) * canvanheight);
        float offsetHightByPhoneType = 0f;
        if (currentwhProportion() > whProportion())
        {
            // Screens taller than the reference aspect get two thirds of the surplus height added
            // to the rect's top bound; for 1125×2436 that is (2436−2001)×2/3 ≈ 290.
            offsetHightByPhoneType = (Screen.height - Screen.width * whProportion()) * 2f / 3f;
        }
        float maxsizeWidth = canvanWide + rect.offsetMax.x;
        float maxsizeHeight = canvanheight + rect.offsetMax.y + offsetHightByPhoneType;

        Vector2 rectmaxsize=new Vector2(maxsizeWidth,maxsizeHeight);
        Vector2 bgmaxsize = rectmaxsize- rect.offsetMin;
        Vector3 posIn = pos - rect.offsetMin;
        // The touch is re-expressed as a fraction of the rect's span and scaled back to the full
        // reference size; this value is then handed to the camera as if it were a screen point.
        Vector2 realSize = new Vector2(posIn.x / bgmaxsize.x * canvanWide, posIn.y / bgmaxsize.y * canvanheight);
      
        if ((pos.x >= rect.offsetMin.x && pos.x <= maxsizeWidth) && (pos.y >= rect.offsetMin.y && pos.y <= maxsizeHeight))
        {
            // realSize converts to a Vector3 with z 0, and y is then cleared to put the point on
            // the floor.
            Vector3 jumppos= roomcamera.ScreenToWorldPoint(realSize);
            jumppos.y = 0;
            if (CheckInRoom(jumppos))
            {
                Singleton<CameraHelper>.Instance.cameraFollowTransform.position = new Vector3(jumppos.x, Singleton<CameraHelper>.Instance.cameraFollowTransform.position.y, jumppos.z);
            }
            // Returns true for any touch inside the rect, whether or not the raycast found a room.
            isEnter = true;
        }
        return isEnter;
    }

    bool CheckInRoom(Vector3 jumppos)
    {
        bool isin=false;
        // Casts straight down from one unit above the point; a hit on any collider counts as
        // inside a room.
        Ray ray=new Ray(jumppos+Vector3.up,-Vector3.up);
        RaycastHit hit;
        if ( Physics.Raycast(ray,out hit,Mathf.Infinity))
        {
            isin = true;
            Debug.DrawLine(ray.origin, hit.point, Color.red);
        }
        return isin;
    }

    public Vector3 WordPos(Vector3 fromObjPos,RectTransform toRect,Camera toCamera)
    {
        float offsetHightByPhoneType = 0f;
        if (currentwhProportion() > whProportion())
        {
            offsetHightByPhoneType = (Screen.height - Screen.width * whProportion()) * 2f / 3f;
        }
        float maxsizeWidth = canvanWide + toRect.offsetMax.x;
        float maxsizeHeight = canvanheight + toRect.offsetMax.y + offsetHightByPhoneType;

        Vector2 rectmaxsize = new Vector2(maxsizeWidth, maxsizeHeight);
        Vector2 bgmaxsize = rectmaxsize - toRect.offsetMin;


        Vector2 pos = toCamera.WorldToScreenPoint(fromObjPos);
        // Divides the screen point by the reference canvas size, rescales it into the rect's span
        // and shifts it by offsetMin; the returned z is −1.
        Vector2 posChange = new Vector2(pos.x / canvanWide * bgmaxsize.x, pos.y / canvanheight * bgmaxsize.y);

        Vector2 pos1 = posChange + toRect.offsetMin;
        return new Vector3(pos1.x, pos1.y, -1);
    }
}
