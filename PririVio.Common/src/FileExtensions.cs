/*
 * Declares an empty public class with no members.
 */
namespace PririVio.Common
{
    public class FileExtensions
    {
    }
}
