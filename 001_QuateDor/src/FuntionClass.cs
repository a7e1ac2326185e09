using System.Text.RegularExpressions;

/// <summary>
/// Checks of sign-in input: a check answers null when the input is good, else the tip to show.
/// </summary>
public static class FuntionClass
{
    private static readonly System.Random random = new System.Random();

    public static string Verify_mobile(string mobile)
    {
        return mobile != null && Regex.IsMatch(mobile, @"^1[3-9]\d{9}$") ? null : DebugMsg.ReturnDebugMsg(DebugType.Phone);
    }

    public static string Verify_PassWord(string password)
    {
        if (string.IsNullOrEmpty(password))
        {
            return DebugMsg.ReturnDebugMsg(DebugType.PassWordNull);
        }
        return password.Length < 6 ? DebugMsg.ReturnDebugMsg(DebugType.PassWordLength) : null;
    }

    /// <summary>
    /// A new six-digit verification code.
    /// </summary>
    public static int CreatVedrifyNo()
    {
        return random.Next(100000, 1000000);
    }
}
