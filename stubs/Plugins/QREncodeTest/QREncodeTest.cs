// Stand-in for QREncodeTest: real QR encoding is too big for a stand-in, so Encode gives a blank Texture2D of the code's size.
using UnityEngine;

public class QREncodeTest : MonoBehaviour
{
    public Texture2D Encode(string text)
    {
        return new Texture2D(256, 256);
    }
}
