/// <summary>
/// $EnvironmentalLable$热更新更新标签
/// </summary>
namespace PririVio.Model.Emun;

/// <summary>
/// Only Test is given an explicit value; prod is 1 and other is 2.
/// </summary>
public enum EnvironmentalLable
{
    Test = 0,
    prod,
    other
}
