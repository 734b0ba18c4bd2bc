/*
 * Groups integer self-update task state codes as constants, read through the class name without an
 * instance.
 */
namespace Msdk
{
	/// <summary>
	/// MidasSDK任务状态
	/// </summary>
	public class TMSelfUpdateTaskState
	{
		///下载素材成功
		public const int SelfUpdateSDKTaskState_SUCCESS = 0;
		///下载素材中
		public const int SelfUpdateSDKTaskState_DOWNLOADING = 1;
		///下载素材失败
		public const int SelfUpdateSDKTaskState_FAILURE = 2;

		public TMSelfUpdateTaskState ()
		{
		}
	}
}
