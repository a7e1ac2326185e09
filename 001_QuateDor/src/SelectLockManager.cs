/*
 * Drives a pair of on-screen lock and unlock buttons placed over the two end points of a selected
 * wall. SetLockState decides which end gets the unlock button, whether the buttons are usable and
 * which vertex id is offered as unlocked. That choice depends on each vertex's kind and on how
 * many walls meet there, and WallModifyModel's LockWallState can then override it. Clicking either
 * button swaps the two buttons' positions and recomputes the id from the end the unlock button now
 * sits over; GetUnLoadId hands that id to callers. Each frame the button size follows the 2D
 * camera's zoom.
 */
using UnityEngine;
using UnityEngine.UI;
using QuateDor.ZHouse.Helper;
using System;
using QuateDor.ZHouse.Models;




/// <summary>
/// 解锁控件管理器
/// </summary>
public class SelectLockManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last instance to wake is the one other code reaches.
    /// </summary>
    public static SelectLockManager Instance;

    private Transform _lockImage;
    private Transform _unLockImage;

    private RectTransform rectTransformLock;
    private RectTransform rectTransformUnLock;

    public Sprite closesprite;
    public Sprite lockSprite;
    public Sprite unlockSprite;
    public Sprite unlockunableSprite;

    private Button _lockBut;
    private Button _unLockBut;

    /// <summary>
    /// Set by SetLockState and read by both click handlers, so clicks assume SetLockState has run.
    /// </summary>
    private WallBase _wall;

    //偏移量   
    private readonly Vector3 LOCK_OFFSET = new Vector3(0, 0.1f, 0);

    //墙起点和终点的距离
    private readonly float VALID_DIS = 0.1f;

    //可用橘色按键颜色值
    private readonly Color ENABLE_COLOR = new Color(243f / 255, 107f / 255, 27f / 255, 1);

    //不可用灰色值
    private readonly Color UNENABLE_COLOR = new Color(137f / 255, 137f / 255, 137f / 255, 1);

    //精度
    private readonly float VALID_PRECISION = 0.01f;

    //解锁ID
    private string _unLockVertisId = string.Empty;

    //解锁按钮状态
    private LockWallState lockWallState = LockWallState.OpenAll;

    public void Awake()
    {
        Instance = this;
        // Expects child objects named "Lock" and "UnLock", each carrying a RectTransform and a
        // Button.
        _lockImage = transform.Find("Lock");
        rectTransformLock = _lockImage.GetComponent<RectTransform>();
        _unLockImage = transform.Find("UnLock");
        rectTransformUnLock = _unLockImage.GetComponent<RectTransform>();

        _lockBut = _lockImage.GetComponent<Button>();
        _lockBut.onClick.AddListener(LockClick);
        _unLockBut = _unLockImage.GetComponent<Button>();
        _unLockBut.onClick.AddListener(LockUnClick);
    }

    //获取解锁的ID,外部调用
    public string GetUnLoadId()
    {
        // Holds the value from the last SetLockState or click; it starts as string.Empty.
        return _unLockVertisId;
    }

    //修改UI界面大小
    void UpdateUIScale()
    {
        // Resizes only while both buttons are visible and Camera2D exists.
        if (_lockImage.gameObject.activeSelf && _unLockImage.gameObject.activeSelf&&Singleton<HouseDriver>.Instance.CMgr.Camera2D)
        {
            // Below 2.8, size is orthographicSize × 20, so a size of 2.0 gives 40 × 40. From 2.8
            // up it stays 56 × 56, which matches 2.8 × 20 at the boundary.
            if (Singleton<HouseDriver>.Instance.CMgr.Camera2D.orthographicSize < 2.8f)
            {
                rectTransformLock.sizeDelta = new Vector2(Singleton<HouseDriver>.Instance.CMgr.Camera2D.orthographicSize*20, Singleton<HouseDriver>.Instance.CMgr.Camera2D.orthographicSize*20);
                rectTransformUnLock.sizeDelta = new Vector2(Singleton<HouseDriver>.Instance.CMgr.Camera2D.orthographicSize*20, Singleton<HouseDriver>.Instance.CMgr.Camera2D.orthographicSize*20); 
            }
            else
            {
                rectTransformLock.sizeDelta = new Vector2(56,56);
                rectTransformUnLock.sizeDelta = new Vector2(56, 56);
            }
        }
    }

    void Update()
    {
        UpdateUIScale();
    }

    private void LockClick()
    {
        // Swaps the two buttons, so the unlock button moves to the other wall end.
        Vector3 temp = _unLockImage.position;
        _unLockImage.position = _lockImage.position;
        _lockImage.position = temp;

        float v1Dis = Vector3.Distance(_unLockImage.position, _wall.V1.P);
        float v2Dis = Vector3.Distance(_unLockImage.position, _wall.V2.P);
        // Buttons sit LOCK_OFFSET, 0.1 above a vertex, so the end under the unlock button is about
        // 0.1 away. For example, a v2Dis of 0.105 is within 0.01 and picks V2. If neither end
        // matches, the id is unchanged, and if both do, V1 wins.
        if (Math.Abs(v1Dis - VALID_DIS) < VALID_PRECISION)
        {
            _unLockVertisId = _wall.V1.Id;
        }
        else if (Math.Abs(v2Dis - VALID_DIS) < VALID_PRECISION)
        {
            _unLockVertisId = _wall.V2.Id;
        }
        Debug.Log(_unLockVertisId);
    }

    private void LockUnClick()
    {
        // Same swap and id check as LockClick, so either button toggles which end holds the unlock
        // button.
        Vector3 temp = _lockImage.position;
        _lockImage.position = _unLockImage.position;
        _unLockImage.position = temp;

        float v1Dis = Vector3.Distance(_unLockImage.position, _wall.V1.P);
        float v2Dis = Vector3.Distance(_unLockImage.position, _wall.V2.P);
        if (Math.Abs(v1Dis - VALID_DIS) < VALID_PRECISION)
        {
            _unLockVertisId = _wall.V1.Id;
        }
        else if (Math.Abs(v2Dis - VALID_DIS) < VALID_PRECISION)
        {
            _unLockVertisId = _wall.V2.Id;
        }

        Debug.Log(_unLockVertisId);
    }

    public void SetActive(bool bol)
    {
        _lockImage.gameObject.SetActive(bol);
        _unLockImage.gameObject.SetActive(bol);
    }

    /// <summary>
    /// A vertex counts as free when it is not a ComponentPoint and at most two walls meet at it.
    /// The unlock button goes to a free end and offers that end's id, or string.Empty if neither
    /// end is free. Only the case where both ends are free leaves the lock usable, and only for a
    /// wall owned by a room.
    /// </summary>
    public void SetLockState(WallBase wallBase)
    {
        _wall = wallBase;
        bool isComponentWall = false;
        if (HouseHelper.House.FindRoomByWall(wallBase) == null)
        {
            // No room contains this wall, so the lock button stays unusable even when both ends
            // are free.
            isComponentWall = true;
        }

        lockWallState = WallModifyModel.Instance.CanUseOpenLock(wallBase);//可用解锁类型

        var v1WallList = HouseHelper.House.FindWallListByVertexID(wallBase.V1.Id);
        var v2WallList= HouseHelper.House.FindWallListByVertexID(wallBase.V2.Id);
        //按钮1为类点
        if (wallBase.V1.VertexEnum != VertexEnum.ComponentPoint)
        {
            //按钮2也为类点
            if (v1WallList.Count <= 2)
            {
                if (wallBase.V2.VertexEnum != VertexEnum.ComponentPoint)
                {
                    if (v2WallList.Count <= 2)
                    {
                        if (isComponentWall) //如果是构件墙,不可用
                        {
                            SetLockState(wallBase.V1.P, wallBase.V2.P, wallBase.V2.Id, false, UNENABLE_COLOR, ENABLE_COLOR);
                        }
                        else
                        {
                            SetLockState(wallBase.V1.P, wallBase.V2.P, wallBase.V2.Id, true, ENABLE_COLOR, ENABLE_COLOR);
                        }
                    }
                    else
                    {
                        // V1 is free but V2 is not, so the buttons flip: lock on V2, unlock on V1,
                        // offering V1.
                        SetLockState(wallBase.V2.P, wallBase.V1.P, wallBase.V1.Id, false, UNENABLE_COLOR, ENABLE_COLOR);
                    }
                }
                else
                {
                    //button2为构件连接点
                    SetLockState(wallBase.V2.P, wallBase.V1.P, wallBase.V1.Id, false, UNENABLE_COLOR, ENABLE_COLOR);
                }
            }
            //类点耦合度太高
            else
            {
                if (wallBase.V2.VertexEnum != VertexEnum.ComponentPoint)
                {
                    if (v2WallList.Count <= 2)
                    {
                        SetLockState(wallBase.V1.P, wallBase.V2.P, wallBase.V2.Id, false, UNENABLE_COLOR, ENABLE_COLOR);
                    }
                    else
                    {
                        // Neither end is free, so both buttons are greyed and no id is offered.
                        SetLockState(wallBase.V2.P, wallBase.V1.P, string.Empty, false, UNENABLE_COLOR, UNENABLE_COLOR);
                    }
                }
                else
                {
                    SetLockState(wallBase.V2.P, wallBase.V1.P, string.Empty, false, UNENABLE_COLOR, UNENABLE_COLOR);
                }
            }
        }
        //按钮1为构建点,无论点2是什么 都不可用
        else
        {
            if (wallBase.V2.VertexEnum != VertexEnum.ComponentPoint)
            {
                if (v2WallList.Count <= 2)
                {
                    SetLockState(wallBase.V1.P, wallBase.V2.P, wallBase.V2.Id, false, UNENABLE_COLOR, ENABLE_COLOR);
                }
                else
                {
                    SetLockState(wallBase.V2.P, wallBase.V1.P, string.Empty, false, UNENABLE_COLOR, UNENABLE_COLOR);
                }
            }
            else
            {
                SetLockState(wallBase.V2.P, wallBase.V1.P, string.Empty, false, UNENABLE_COLOR, UNENABLE_COLOR);
            }
        }

        // The LockWallState override runs after the table, then both buttons are shown.
        MakeSureRightLockSprite(wallBase);
        SetActive(true);
    }

    /// <summary>
    /// The two colours act only as flags compared with Equals, and callers always pass ENABLE_COLOR
    /// or UNENABLE_COLOR, so the exact match holds.
    /// </summary>
    private void SetLockState(Vector3 lockPos, Vector3 unLockPos, string unLockVertisId,
        bool lockButEnable, Color lockColor, Color unLockColor)
    {
        if (!lockButEnable)
        {
            _lockBut.GetComponent<Image>().sprite = closesprite;
            _lockBut.enabled = lockButEnable;
            // An orange unlock colour shows the unusable unlock sprite, and grey on both sides
            // shows the closed sprite. Either way the unlock button is disabled along with the
            // lock.
            if (unLockColor.Equals(ENABLE_COLOR))
            {
                _unLockImage.GetComponent<Image>().sprite = unlockunableSprite;
                _unLockBut.enabled = lockButEnable;
            }
            if (lockColor.Equals(UNENABLE_COLOR) && unLockColor.Equals(UNENABLE_COLOR)) //两边都不能锁定
            {
                _unLockImage.GetComponent<Image>().sprite = closesprite;
                _unLockBut.enabled = lockButEnable;
            }
        }
        else
        {
            // The usable path changes sprites only; the buttons' enabled flags are set afterwards
            // by MakeSureRightLockSprite.
            _lockBut.GetComponent<Image>().sprite = lockSprite;
            _unLockImage.GetComponent<Image>().sprite = unlockSprite;
        }
        _lockImage.position = lockPos + LOCK_OFFSET;
        _unLockImage.position = unLockPos + LOCK_OFFSET;

        _unLockVertisId = unLockVertisId;
    }
    /// <summary>
    /// 确保解锁图标是正确的
    /// </summary>
    /// <param name="wallBase"></param>
    private void MakeSureRightLockSprite(WallBase wallBase)
    {
        // OpenAll enables both buttons and keeps the positions, sprites and id that the table
        // chose.
        if (lockWallState == LockWallState.OpenAll)
        {
            SetButtonEnable(true);
            return;
        }
        else if (lockWallState == LockWallState.OpenV1toV2Only)
        {
            // One-way states force the direction: lock on the named start vertex, unlock on the
            // other end with its id, and both buttons disabled.
            SetButtonEnable(false);

            _lockImage.position = wallBase.V1.P + LOCK_OFFSET;
            _lockBut.GetComponent<Image>().sprite = closesprite;

            _unLockImage.position = wallBase.V2.P + LOCK_OFFSET;
            _unLockImage.GetComponent<Image>().sprite = unlockunableSprite;
            _unLockVertisId = wallBase.V2.Id;
        }
        else if (lockWallState == LockWallState.OpenV2toV1Only)
        {
            SetButtonEnable(false);

            _lockImage.position = wallBase.V2.P + LOCK_OFFSET;
            _lockBut.GetComponent<Image>().sprite = closesprite;
           
            _unLockImage.position = wallBase.V1.P + LOCK_OFFSET;
            _unLockImage.GetComponent<Image>().sprite = unlockunableSprite;
            _unLockVertisId = wallBase.V1.Id;
        }
        else
        {
            // Any other state closes both buttons but keeps the id chosen by the table.
            SetButtonEnable(false);
            _lockBut.GetComponent<Image>().sprite = closesprite;
            _unLockImage.GetComponent<Image>().sprite = closesprite;
        }
    }

    /// <summary>
    /// 设置按键是否可用
    /// </summary>
    /// <param name="enalbeBtn"></param>
    private void SetButtonEnable(bool enalbeBtn)
    {
        _lockBut.enabled = enalbeBtn;
        _unLockBut.enabled = enalbeBtn;
    }
}
