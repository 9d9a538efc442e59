/*
 * Stand-in for the program's hidden string table: its strings are not in the source, so Get
 * answers a placeholder made from the id alone. The id followed by "|*" keeps different ids apart
 * and is a filter that a FileDialog accepts.
 */
internal static class StringTable
{
	public static string Get(int id)
	{
		return id + "|*";
	}
}
