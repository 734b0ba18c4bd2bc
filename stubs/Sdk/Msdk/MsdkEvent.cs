// Stand-in for the MSDK's MsdkEvent and MessageCenter: the events through which the SDK answers; a reply is raised on the frame after the call, as the SDK's messages arrive.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Msdk
{
	public class MsdkEvent
	{
		private static MsdkEvent _instance;

		public static MsdkEvent Instance
		{
			get
			{
				if (_instance == null)
					_instance = new MsdkEvent();
				return _instance;
			}
		}

		public event Action<LoginRet> LoginEvent;
		public event Action<WakeupRet> WakeupEvent;
		public event Action<RelationRet> RelationEvent;
		public event Action<ShareRet> ShareEvent;

		// Replies not yet raised, each with the frame it was sent in.
		private readonly List<KeyValuePair<int, Action>> _pending = new List<KeyValuePair<int, Action>>();

		internal void RaiseLogin(LoginRet ret)
		{
			Post(() => { if (LoginEvent != null) LoginEvent(ret); });
		}

		internal void RaiseWakeup(WakeupRet ret)
		{
			Post(() => { if (WakeupEvent != null) WakeupEvent(ret); });
		}

		internal void RaiseRelation(RelationRet ret)
		{
			Post(() => { if (RelationEvent != null) RelationEvent(ret); });
		}

		internal void RaiseShare(ShareRet ret)
		{
			Post(() => { if (ShareEvent != null) ShareEvent(ret); });
		}

		private void Post(Action raise)
		{
			_pending.Add(new KeyValuePair<int, Action>(Time.frameCount, raise));
			EngineHost.OnFrame -= Pump;
			EngineHost.OnFrame += Pump;
		}

		// Raises, in order, the replies sent before this frame (any other frame number, so a reset
		// clock does not hold them back); a reply sent by a handler waits
		// for the next frame.
		private void Pump()
		{
			int now = Time.frameCount;
			while (_pending.Count > 0 && _pending[0].Key != now)
			{
				Action raise = _pending[0].Value;
				_pending.RemoveAt(0);
				try
				{
					raise();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
			if (_pending.Count == 0)
				EngineHost.OnFrame -= Pump;
		}
	}

	/// <summary>Receives the SDK's native messages; the stand-in has none.</summary>
	public class MessageCenter
	{
		private static MessageCenter _instance;

		public static MessageCenter Instance
		{
			get
			{
				if (_instance == null)
					_instance = new MessageCenter();
				return _instance;
			}
		}

		public void Init()
		{
		}
	}
}
