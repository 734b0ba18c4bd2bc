/// <summary>Why a property change happens: Normal for rewards and server updates, Pay for purchases.</summary>
public enum UserPropertyType
{
	Normal = 0,
	Pay = 1,
}
