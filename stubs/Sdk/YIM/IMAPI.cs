// Stand-in for the YouMe IM chat SDK (YIM): login, chat room, text messages between the ids logged in by this process; sends are answered on the next frame.
using System.Collections.Generic;
using UnityEngine;

namespace YIM
{
	public enum ErrorCode { Success = 0, YOK = 0, NotLogin = 1, AlreadyLogined = 2, ParamInvalid = 3 }
	public enum ServerZone { cn, sngp, us, hk, kr, au, de, br, @in, ja, ir }
	public enum ChatType { ChatTypePeerToPeer = 1, ChatTypeChatRoom = 2, ChatTypeBroadcast = 3 }
	public enum GroupEvent { Join = 0, Leave = 1 }

	public interface LoginListen
	{
		void OnLogin(ErrorCode errorcode, ulong iYouMeID);
		void OnLogout();
	}

	public interface MessageListen
	{
		void OnSendMessageStatus(ulong iRequestID, ErrorCode errorcode);
		void OnSendAudioMessageStatus(ulong iRequestID, ErrorCode errorcode, string strText, string strAudioPath, int iDuration);
		void OnRecvMessage(MessageInfoBase message);
	}

	public interface ChatRoomListen
	{
		void OnJoinRoomResponse(ErrorCode errorcode, GroupEvent evt, ulong iChatRoomID);
		void OnLeaveRoomResponse(ErrorCode errorcode, ulong iChatRoomID);
	}

	public interface DownloadListen
	{
		void OnDownload(ulong iRequestID, ErrorCode errorcode, string strSavePath);
	}

	public class MessageInfoBase
	{
		public ChatType ChatType;
		public ulong SenderID;
		public ulong RecvID;
	}

	public class TextMessage : MessageInfoBase
	{
		public string Content;
		public ulong Serial;
	}

	public class IMAPI
	{
		static IMAPI instance;
		static readonly Dictionary<ulong, List<TextMessage>> mailbox = new Dictionary<ulong, List<TextMessage>>();
		LoginListen login;
		MessageListen message;
		ChatRoomListen room;
		ulong user;
		ulong serial;

		public static IMAPI Instance()
		{
			if (instance == null) instance = new IMAPI();
			return instance;
		}

		public void SetLoginListen(LoginListen l) { login = l; }
		public void SetMessageListen(MessageListen l) { message = l; }
		public void SetChatRoomListen(ChatRoomListen l) { room = l; }
		/// <summary>
		/// The listener is dropped, so OnDownload never fires in this stub, unlike the YIM SDK,
		/// which reports downloads through it.
		/// </summary>
		public void SetDownloadListen(DownloadListen l) { }
		public void SetServerZone(ServerZone zone) { }
		public ErrorCode Init(string appKey, string appSecret) { return ErrorCode.Success; }
		public void UnInit() { }

		public ErrorCode Login(ulong id, string password, string token)
		{
			ErrorCode code = user == id ? ErrorCode.AlreadyLogined : ErrorCode.Success;
			user = id;
			login.OnLogin(code, id);
			List<TextMessage> box;
			if (mailbox.TryGetValue(id, out box))
			{
				mailbox.Remove(id);
				foreach (TextMessage m in box) message.OnRecvMessage(m);
			}
			return code;
		}

		public ErrorCode Logout()
		{
			// No OnLogout callback is raised here, unlike the YIM SDK, which tells the login
			// listener when logout completes.
			user = 0;
			return ErrorCode.Success;
		}

		public ErrorCode JoinChatRoom(ulong roomID)
		{
			room.OnJoinRoomResponse(user == 0 ? ErrorCode.NotLogin : ErrorCode.Success, GroupEvent.Join, roomID);
			return ErrorCode.Success;
		}

		public ErrorCode SendTextMessage(ulong recvID, ChatType chatType, string text, out ulong requestID)
		{
			requestID = ++serial;
			if (user == 0) return ErrorCode.NotLogin;
			ulong id = requestID;
			MessageListen l = message;
			CoroutineProxy.StartWithoutStop(NextFrame(() => l.OnSendMessageStatus(id, ErrorCode.Success)));
			if (chatType == ChatType.ChatTypePeerToPeer && recvID != user)
				Post(user, recvID, text);
			return ErrorCode.Success;
		}

		static System.Collections.IEnumerator NextFrame(System.Action action)
		{
			yield return null;
			action();
		}

		void Post(ulong from, ulong to, string text)
		{
			TextMessage m = new TextMessage { ChatType = ChatType.ChatTypePeerToPeer, SenderID = from, RecvID = to, Content = text, Serial = ++serial };
			if (to == user && message != null) { message.OnRecvMessage(m); return; }
			List<TextMessage> box;
			if (!mailbox.TryGetValue(to, out box)) mailbox[to] = box = new List<TextMessage>();
			box.Add(m);
		}

		/// <summary>A private message from another player to the one logged in (for the host and tests).</summary>
		public static void Receive(ulong from, string text)
		{
			Instance().Post(from, Instance().user, text);
		}

		/// <summary>A chat room message from another player (for the host and tests).</summary>
		public static void ReceiveRoom(ulong from, string nick, string text)
		{
			string content = LitJson.JsonMapper.ToJson(new Dictionary<string, object> { { "nick", nick }, { "headUrl", "head/1" }, { "vip", false }, { "star", 1 }, { "msg", text } });
			Instance().message.OnRecvMessage(new TextMessage { ChatType = ChatType.ChatTypeChatRoom, SenderID = from, Content = content, Serial = ++Instance().serial });
		}
	}
}
