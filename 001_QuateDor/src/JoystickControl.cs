/*
 * Walks the character with the on-screen joystick through its CharacterController. Each frame,
 * Update ramps a per-frame step up while the stick is held and down once it is released. It then
 * moves along the player camera's flattened forward and the body's right, weighted by the stick's
 * z and x.
 */
using UnityEngine;

public class JoystickControl : MonoBehaviour
{
    public EasyJoystick moveJoy;

    CharacterController HXController;
    public GameObject playerModel;
    MouseLook playerModelMouseLook;
    public GameObject playerCamera;
    MouseLook playerCameraMouseLook;
    private float walkSpeedAdd = 0f;
    public bool Smoothing = true;
    private float walkSpeedMax = 0.045f;
    public float walkSpeedMin = 0.001f;
    public float smoothingSpeedAdd = 0.01f;
    // Use this for initialization
    void Awake()
    {

        playerModel = this.gameObject;
        playerCamera = this.transform.Find("FirstPersonCharacter").gameObject;
        playerCameraMouseLook = playerCamera.GetComponent<MouseLook>();
        HXController = GetComponent<CharacterController>();
        moveJoy = UIManager.Instance.PlayerControlUI.gameObject.transform.Find("RotateJoystick").GetComponent<EasyJoystick>();
    }

    void MoveForward()
    {

        if (!Smoothing)
        {
            // Without smoothing, the step jumps straight to the maximum.
            walkSpeedAdd = walkSpeedMax;
        }
        else if (Smoothing)
        {
            if (walkSpeedAdd < walkSpeedMax)
            {
                // The increment itself grows by 0.001 each frame. Starting from 0 with an
                // increment of 0.01, the step goes 0.01, 0.021, 0.033, 0.046, and stops growing
                // once it is no longer below 0.045.
                walkSpeedAdd += smoothingSpeedAdd;
                smoothingSpeedAdd += 0.001f;
            }
        }


    }

    void StopWalk()
    {

        if (!Smoothing)
        {
            walkSpeedAdd = 0;
        }
        else if (Smoothing)
        {
            if (walkSpeedAdd > walkSpeedMin)
            {
                walkSpeedAdd -= smoothingSpeedAdd;
                // Shrinks the same shared increment, so braking mirrors the acceleration built up;
                // once the step reaches walkSpeedMin or less it snaps to 0.
                smoothingSpeedAdd -= 0.001f;
                if (walkSpeedAdd <= walkSpeedMin)
                {
                    walkSpeedAdd = 0;
                }
            }
            else
            {
                walkSpeedAdd = 0;
            }
        }


    }

    Vector3 direction = Vector3.zero;
    Vector3 MoveDirection()
    {
        Vector3 tranfrom = HouseDriver.Instance.CMgr.CameraPlayer.gameObject.transform.forward;
        Vector3 Dir = new Vector3(tranfrom.x, 0, tranfrom.z);
        return Dir.normalized;
    }

    void Update()
    {
        if (!moveJoy.IsPressed() || moveJoy.MoveInput() == Vector3.zero)
        {
            StopWalk();
        }
        else
        {
            MoveForward();
        }
        if (walkSpeedAdd > 0)
        {
            // Stick z scales forward motion and stick x scales strafing. The sum is normalized
            // below, so diagonals are no faster and walkSpeedAdd alone sets the distance moved
            // each frame.
            direction = MoveDirection() * moveJoy.MoveInput().z + transform.right * moveJoy.MoveInput().x;
            HXController.Move(direction.normalized * walkSpeedAdd);
        }
    }
}
