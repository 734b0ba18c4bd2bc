// Stand-in for the MSDK's reply and data types (CallbackRet, LoginRet, RelationRet, PersonInfo, ShareRet, WakeupRet, KVPair) and enums, with only the members the game and src/Msdk read.
using System.Collections.Generic;
using System.Text;

namespace Msdk
{
	public enum ePlatform
	{
		ePlatform_None = 0,
		ePlatform_Weixin = 1,
		ePlatform_QQ = 2,
	}

	public enum eQQScene
	{
		QQScene_QZone = 1,
		QQScene_Session = 2,
	}

	public enum eWechatScene
	{
		WechatScene_Timeline = 1,
	}

	public enum eBuglyLogLevel
	{
		eBuglyLogLevel_D = 4,
	}

	/// <summary>Identity document type of RealNameAuthInfo; no caller names a member.</summary>
	public enum eIDType
	{
	}

	/// <summary>Base of every SDK reply. flag 0 is success.</summary>
	public abstract class CallbackRet
	{
		public int flag = -1;
		public string desc = string.Empty;
		public int platform;

		public CallbackRet()
		{
		}

		public override string ToString()
		{
			StringBuilder str = new StringBuilder();
			str.AppendLine("flag:" + flag);
			str.AppendLine("desc:" + desc);
			str.AppendLine("platform:" + platform);
			return str.ToString();
		}
	}

	public class LoginRet : CallbackRet
	{
		public string open_id = string.Empty;
		public string user_id = string.Empty;
		public string pf = string.Empty;
		public string pf_key = string.Empty;
		internal string accessToken = string.Empty;

		public string GetAccessToken()
		{
			return accessToken;
		}
	}

	public class PersonInfo
	{
		public string nickName = string.Empty;
		public string gender = string.Empty;
		public string pictureLarge = string.Empty;
	}

	public class RelationRet : CallbackRet
	{
		public List<PersonInfo> persons = new List<PersonInfo>();
	}

	public class ShareRet : CallbackRet
	{
	}

	public class WakeupRet : CallbackRet
	{
	}

	public class KVPair
	{
		public string key = string.Empty;
		public string value = string.Empty;

		public override string ToString()
		{
			return key + ":" + value;
		}
	}
}
