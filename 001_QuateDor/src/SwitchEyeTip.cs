/*
 * Places a hint sprite beside a target when SHOWSWITCHEYETIP is broadcast, choosing the sprite and
 * offset from the wall's direction and the isRight flag. The handler is registered in Start and
 * the same one is removed in OnDestroy. The tip hides itself while the user guide runs or outside
 * draw mode.
 */
using QuateDor.ZHouse.Models;
using UnityEngine;
using UnityEngine.UI;

public class SwitchEyeTip : MonoBehaviour
{
    private Image tipImage;
    public Image TipImage
    {
        get
        {
            if (tipImage == null)
            {
                // Looked up once and then cached; inactive children are included in the search.
                tipImage = transform.GetComponentInChildren<Image>(true);
            }
            return tipImage;
        }
    }

    
	public void Start()
	{
        EventDispatcher.AddListener<WallBase, Transform, bool, bool>("SHOWSWITCHEYETIP", ShowTip);
    }

    public void ShowTip(WallBase wallbase, Transform target,bool isRight, bool isShow)
    {
        if (wallbase == null)
        {
            return;
        }
        if (target == null)
        {
            return;
        }
        if (UserGuide.Instance.IsActive() || !QuateDor.ZHouse.Helper. HouseHelper.House.IsDrawMode())
        {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(isShow);
        if (!isShow)
        {
            return;
        }
        // Gives the signed angle between Vector3.back and the wall direction, from -180 to 180,
        // with the sign taken from the cross product's up component.
        float angle = Vector3.Angle(wallbase.GetDirection(), Vector3.back);
        Vector3 tmp = Vector3.Cross(wallbase.GetDirection(), Vector3.back);
        angle *= Mathf.Sign(Vector3.Dot(tmp, Vector3.up));
        // A folded angle of 60 or more means the wall runs within 30° of perpendicular to back;
        // for example, 100 folds to 80 and gets the down sprite 120 to the right. So 60–120 is
        // handled here, and the two checks below cover below 60 and above 120, with the sides
        // swapped in the second.
        if (OffsetAngle(angle) >= 60)
        {
            TipImage.sprite = Resources.Load<Sprite>("UI/Draw/SwitchEyeTip/bg_ct_undown");
            transform.localPosition = target.localPosition + new Vector3(120f, 0, 0);
            return;
        }
        if(Mathf.Abs(angle) < 60)
        {
            if (isRight)
            {
                TipImage.sprite = Resources.Load<Sprite>("UI/Draw/SwitchEyeTip/bg_right");
                transform.localPosition = target.localPosition + new Vector3(50f, 80f, 0);
            }
            else
            {
                TipImage.sprite = Resources.Load<Sprite>("UI/Draw/SwitchEyeTip/bg_ct_left");
                transform.localPosition = target.localPosition + new Vector3(-60f, 80f, 0);
            }
        }
        if (Mathf.Abs(angle) > 120)
        {
            if (isRight)
            {
                TipImage.sprite = Resources.Load<Sprite>("UI/Draw/SwitchEyeTip/bg_ct_left");
                transform.localPosition = target.localPosition + new Vector3(-60f, 80f, 0);
            }
            else
            {
                TipImage.sprite = Resources.Load<Sprite>("UI/Draw/SwitchEyeTip/bg_right");
                transform.localPosition = target.localPosition + new Vector3(50f, 80f, 0);
            }
        }
    }

    float OffsetAngle(float angle)
    {
        float offset = 0;
        if (Mathf.Abs(angle) > 90)
        {
            // Folds the angle into 0–90, measured from the back/forward axis, so 150 becomes 30
            // and -70 becomes 70.
            offset = 180 - Mathf.Abs(angle);
        }
        else
        {
            offset = Mathf.Abs(angle);
        }
        return offset;
    }

    private void OnDestroy()
    {
        EventDispatcher.RemoveListener<WallBase, Transform, bool, bool>("SHOWSWITCHEYETIP", ShowTip);
    }
}
