/// <summary>
/// String codes for the English and Spanish languages.
/// </summary>
public static class Languages
{
	public const string EN = "en";
	public const string ES = "es";
}
