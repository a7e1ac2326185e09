using UnityEngine;

/// <summary>This component allows you to rotate the current GameObject by the specified amount in degrees per second.</summary>
public class SgtRotate : MonoBehaviour
{
    /// <summary>The amount of degrees the the current GameObject will rotate by every second.</summary>
    public Vector3 DegreesPerSecond = new Vector3(0.0f, 100.0f, 0.0f);

    protected virtual void Update()
    {
        transform.Rotate(DegreesPerSecond * Time.deltaTime);
    }
}
