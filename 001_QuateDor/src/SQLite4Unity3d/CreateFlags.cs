/*
 * Table creation flags, where AllImplicit is 3, ImplicitPK and ImplicitIndex combined.
 */
namespace SQLite4Unity3d
{
    [System.Flags]
    public enum CreateFlags
    {
        None = 0,
        ImplicitPK = 1,
        ImplicitIndex = 2,
        AllImplicit = ImplicitPK | ImplicitIndex,
        AutoIncPK = 4,
    }
}
