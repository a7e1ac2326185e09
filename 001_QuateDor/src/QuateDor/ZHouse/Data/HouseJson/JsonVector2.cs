namespace QuateDor.ZHouse.Data.HouseJson
{
    [System.Serializable]
    public class JsonVector2
    {
        public float X;
        public float Y;
    }
}
