/// <summary>
/// Empty internal class whose only member is a constructor that does nothing.
/// </summary>
internal class Placeholder
{
	public Placeholder()
	{
	}
}
