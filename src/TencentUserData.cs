/*
 * Holds one login's identity for later requests. MarkupUser fills it once from the SDK login
 * record and profile, and other classes can only read it. PayToken is always empty, and Platform
 * keeps the raw platform value that CreateMsdkLoginForm casts back to ePlatform.
 */
using UnityEngine;
using Msdk;

public class TencentUserData
{    
    public string AccessToken { get; private set; }

    public string PayToken { get; private set; }

    public string OpenID { get; private set; }

    public string UserID { get; private set; }

    public string Pf { get; private set; }

    public string PfKey { get; private set; }

    public int Flag { get; private set; }
    
    public int Platform { get; private set; }

    public string NickName { get; private set; }

    public string Gender { get; private set; }

    public string PictureLarge { get; private set; }

    /// <summary>
    /// AccessToken comes from GetAccessToken, while name, gender and picture come from the profile,
    /// which must not be null.
    /// </summary>
    public static TencentUserData MarkupUser(Msdk.LoginRet loginRet, Msdk.PersonInfo person)
    {
        return new TencentUserData() { 
            AccessToken = loginRet.GetAccessToken(), PayToken = string.Empty, 
            OpenID = loginRet.open_id, UserID = loginRet.user_id, 
            Pf = loginRet.pf, PfKey = loginRet.pf_key, Flag = loginRet.flag, 
            Platform = loginRet.platform, NickName = person.nickName, Gender = person.gender,
            PictureLarge = person.pictureLarge
        };
    }
}
