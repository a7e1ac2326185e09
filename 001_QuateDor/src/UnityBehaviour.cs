/// <summary>
/// Host for coroutines started by code that is no MonoBehaviour.
/// </summary>
public class UnityBehaviour : QuateDor.ZHouse.Common.MonoSingleton<UnityBehaviour>
{
}
