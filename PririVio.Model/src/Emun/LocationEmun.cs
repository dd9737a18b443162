/// <summary>
/// $LocationEmun$类
/// </summary>
namespace PririVio.Model.Emun;

/// <summary>
/// Empty class. It declares no members.
/// </summary>
public class LocationEmun
{
}
