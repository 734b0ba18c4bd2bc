// Stand-in for the MSDK's WGPlatform (QQ/WeChat sign-in, profile, share): signs in the local identity of Config.Identity and answers every share with success (or NextShareResult), through MsdkEvent on the next frame.
using LitJson;
using UnityEngine;

namespace Msdk
{
	public class WGPlatform : WGPlatformUnity
	{
		/// <summary>Flag value for NextLoginResult: the next login gets no answer at all.</summary>
		public const int NeverAnswer = int.MinValue;

		/// <summary>
		/// Test knob: the flag of the next login answer (WGLogin or WGQrCodeLogin). 0 = the plain
		/// answer; 1001 (QQ) or 2002 (WeChat) = the user cancelled; -1 = failed; -2 = stored login
		/// expired; 2000 = WeChat wants a QR-code login; NeverAnswer = no answer. Back to 0 once used.
		/// </summary>
		public static int NextLoginResult = 0;

		/// <summary>Test knob: the flag of the next share answer (0 = sent, 1001 = cancelled). Back to 0 once used.</summary>
		public static int NextShareResult = 0;

		public static string Version = "stand-in";

		private static WGPlatform _instance;

		public static WGPlatform Instance
		{
			get
			{
				if (_instance == null)
					_instance = new WGPlatform();
				return _instance;
			}
		}

		// Platform of the stored login record, ePlatform_None when there is none. At first the
		// identity's platform: a QQ or WX identity counts as signed in on an earlier launch.
		private ePlatform _record;
		private bool _recordSet;

		public static void SetPCDebug(bool debug)
		{
		}

		public void WGSetPermission(int permission)
		{
		}

		public void WGBuglyLog(eBuglyLogLevel level, string log)
		{
		}

		private ePlatform Record
		{
			get
			{
				if (!_recordSet)
				{
					string platform = IdentityField("platform", "QQ");
					_record = platform == "QQ" ? ePlatform.ePlatform_QQ : platform == "WX" ? ePlatform.ePlatform_Weixin : ePlatform.ePlatform_None;
					_recordSet = true;
				}
				return _record;
			}
			set
			{
				_record = value;
				_recordSet = true;
			}
		}

		// A field of Config.Identity, or def when it is missing or empty.
		private static string IdentityField(string key, string def)
		{
			JsonData identity = Config.Identity;
			if (identity == null || !identity.IsObject || !identity.ContainsKey(key) || identity[key] == null)
				return def;
			JsonData value = identity[key];
			string text = value.IsString ? (string)value : value.ToString();
			return string.IsNullOrEmpty(text) ? def : text;
		}

		private static void Log(string message)
		{
			Debug.Log("MSDK: " + message);
		}

		// ---- sign-in ----

		/// <summary>ePlatform_None signs in with the stored record (-2 when there is none).</summary>
		public void WGLogin(ePlatform platform)
		{
			Log("WGLogin " + platform);
			AnswerLogin(platform);
		}

		public void WGQrCodeLogin(ePlatform platform)
		{
			Log("WGQrCodeLogin " + platform);
			AnswerLogin(platform);
		}

		private void AnswerLogin(ePlatform platform)
		{
			int flag = NextLoginResult;
			NextLoginResult = 0;
			if (flag == NeverAnswer)
				return;

			if (flag == 0)
			{
				if (platform == ePlatform.ePlatform_None)
				{
					platform = Record;
					if (platform == ePlatform.ePlatform_None)
						flag = -2;
				}
				else
				{
					Record = platform;
				}
			}

			LoginRet ret = flag == 0 ? WGGetLoginRecord() : new LoginRet();
			ret.flag = flag;
			ret.platform = (int)platform;
			MsdkEvent.Instance.RaiseLogin(ret);
		}

		/// <summary>The stored login of the local identity; flag -1 and empty fields when signed out.</summary>
		public LoginRet WGGetLoginRecord()
		{
			LoginRet ret = new LoginRet();
			ePlatform platform = Record;
			if (platform == ePlatform.ePlatform_None)
				return ret;

			ret.flag = 0;
			ret.platform = (int)platform;
			ret.open_id = IdentityField("openid", "local-openid");
			ret.accessToken = IdentityField("accessToken", "local-access-token");
			ret.pf = platform == ePlatform.ePlatform_QQ ? "local_qq" : "local_wx";
			ret.pf_key = "local";
			return ret;
		}

		public bool WGLogout()
		{
			Log("WGLogout");
			Record = ePlatform.ePlatform_None;
			return true;
		}

		// ---- profile and friends ----

		public bool WGQueryQQMyInfo()
		{
			return AnswerMyInfo(ePlatform.ePlatform_QQ);
		}

		public bool WGQueryWXMyInfo()
		{
			return AnswerMyInfo(ePlatform.ePlatform_Weixin);
		}

		// The player's own profile: one person built from the identity.
		private bool AnswerMyInfo(ePlatform platform)
		{
			if (Record == ePlatform.ePlatform_None)
				return false;

			string openid = IdentityField("openid", "local-openid");
			PersonInfo me = new PersonInfo();
			me.nickName = IdentityField("nick", "Player");
			me.gender = IdentityField("gender", string.Empty);
			me.pictureLarge = "http://avatar.local/avatar/" + openid + ".png";

			RelationRet ret = new RelationRet();
			ret.flag = 0;
			ret.platform = (int)platform;
			ret.persons.Add(me);
			MsdkEvent.Instance.RaiseRelation(ret);
			return true;
		}

		public bool WGQueryQQGameFriendsInfo()
		{
			return AnswerFriends(ePlatform.ePlatform_QQ);
		}

		public bool WGQueryWXGameFriendsInfo()
		{
			return AnswerFriends(ePlatform.ePlatform_Weixin);
		}

		// The local identity has no platform friends: an empty list.
		private bool AnswerFriends(ePlatform platform)
		{
			if (Record == ePlatform.ePlatform_None)
				return false;

			RelationRet ret = new RelationRet();
			ret.flag = 0;
			ret.platform = (int)platform;
			MsdkEvent.Instance.RaiseRelation(ret);
			return true;
		}

		// ---- share (every share succeeds) ----

		private void AnswerShare(ePlatform platform, string message)
		{
			Log(message);
			ShareRet ret = new ShareRet();
			ret.flag = NextShareResult;
			NextShareResult = 0;
			ret.platform = (int)platform;
			MsdkEvent.Instance.RaiseShare(ret);
		}

		public bool WGSendToQQGameFriend(int act, string fopenid, string title, string summary, string targetUrl, string imgUrl, string previewText, string gameTag, string msdkExtInfo)
		{
			AnswerShare(ePlatform.ePlatform_QQ, "WGSendToQQGameFriend to " + fopenid + ": " + title + " / " + summary + " (" + targetUrl + ", " + imgUrl + ")");
			return true;
		}

		public void WGSendToQQ(eQQScene scene, string title, string desc, string url, byte[] imgData, int imgDataLen)
		{
			AnswerShare(ePlatform.ePlatform_QQ, "WGSendToQQ " + scene + ": " + title + " / " + desc + " (" + url + ", image " + imgDataLen + " bytes)");
		}

		public void WGSendToQQ(eQQScene scene, string title, string desc, string url, string imgUrl, int imgUrlLen)
		{
			AnswerShare(ePlatform.ePlatform_QQ, "WGSendToQQ " + scene + ": " + title + " / " + desc + " (" + url + ", " + imgUrl + ")");
		}

		public void WGSendToQQWithPhoto(eQQScene scene, byte[] imgData, int imgDataLen)
		{
			AnswerShare(ePlatform.ePlatform_QQ, "WGSendToQQWithPhoto " + scene + ": image " + imgDataLen + " bytes");
		}

		public void WGSendToQQWithPhoto(eQQScene scene, string imgFilePath)
		{
			AnswerShare(ePlatform.ePlatform_QQ, "WGSendToQQWithPhoto " + scene + ": " + imgFilePath);
		}

		public bool WGSendToWXGameFriend(string fOpenId, string title, string description, string mediaId, string messageExt, string mediaTagName, string msdkExtInfo)
		{
			AnswerShare(ePlatform.ePlatform_Weixin, "WGSendToWXGameFriend to " + fOpenId + ": " + title + " / " + description + " (" + mediaTagName + ")");
			return true;
		}

		public void WGSendToWeixin(string title, string desc, string mediaTagName, byte[] thumbImgData, int thumbImgDataLen, string messageExt)
		{
			AnswerShare(ePlatform.ePlatform_Weixin, "WGSendToWeixin: " + title + " / " + desc + " (" + mediaTagName + ", image " + thumbImgDataLen + " bytes)");
		}

		public void WGSendToWeixinWithPhoto(eWechatScene scene, string mediaTagName, byte[] imgData, int imgDataLen, string messageExt, string messageAction)
		{
			AnswerShare(ePlatform.ePlatform_Weixin, "WGSendToWeixinWithPhoto " + scene + ": image " + imgDataLen + " bytes (" + mediaTagName + ", " + messageAction + ")");
		}

		// ---- browser ----

		public void WGOpenUrl(string url)
		{
			Application.OpenURL(url);
		}
	}
}
