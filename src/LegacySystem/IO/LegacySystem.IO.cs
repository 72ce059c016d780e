/*
 * Declares an empty File class with no members.
 */
namespace LegacySystem.IO
{
	using System.IO;

	public class File
	{
	}
}
