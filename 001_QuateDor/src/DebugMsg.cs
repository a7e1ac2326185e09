//提示信息
public class DebugMsg
{
    /// <summary>
    /// Maps each DebugType to a fixed Chinese prompt shown to the user; a type with no case here
    /// returns string.Empty.
    /// </summary>
    public static string ReturnDebugMsg(DebugType m_debugType)
    {
        string msg = string.Empty;
        switch (m_debugType)
        {
            case DebugType.Phone:
                msg = "请输入正确的手机号码";
                break;
            case DebugType.PassWordNull:
                msg = "密码不为空";
                break;
            // Message for a password shorter than six characters.
            case DebugType.PassWordLength:
                msg = "密码不少于6位";
                break;
            case DebugType.NoUser:
                msg = "账号或密码有误，请重新输入";
                break;
            // Message for a failed verification-code send, asking the user to try again.
            case DebugType.VerifNoFail:
                msg = "验证码发送失败，请重试";
                break;
            case DebugType.VerifNoNull:
                msg = "验证码不为空";
                break;
            case DebugType.VerifNoError:
                msg = "请输入正确的验证码";
                break;
            // Message for a phone number that is already registered.
            case DebugType.HaveTheUser:
                msg = "该手机号码已被注册";
                break;
            case DebugType.RegisterFail:
                msg = "注册失败，请重试";
                break;
            case DebugType.ResetPassWordFail:
                msg = "密码重置失败";
                break;
        }
        return msg;
    }
}
