// Stand-in for Unity's Android Java bridge (AndroidJavaObject, AndroidJavaClass): no Java here, so construction works and every call does nothing and returns the default.
namespace UnityEngine
{
	public partial class AndroidJavaObject
	{
		protected AndroidJavaObject()
		{
		}

		public void CallStatic(string methodName, params object[] args)
		{
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			return default(T);
		}

		public T Call<T>(string methodName, params object[] args)
		{
			return default(T);
		}
	}

	public partial class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
		{
		}
	}
}
