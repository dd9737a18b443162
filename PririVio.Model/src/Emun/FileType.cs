/// <summary>
/// $FileType$类
/// </summary>
namespace PririVio.Model.Emun;

/// <summary>
/// Stored in transfer rows, so reordering members would change what existing rows mean.
/// </summary>
public enum FileType
{
    Project = 0,
    Manuscript,
    Customer,
    Folder
}
