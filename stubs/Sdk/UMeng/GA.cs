// Stand-in for the UMeng analytics SDK: the scripts only import its namespace, so it holds one class that records nothing.
namespace UMeng
{
	public static class GA
	{
	}
}
