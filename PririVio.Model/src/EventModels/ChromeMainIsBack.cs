using Prism.Events;
using System.Runtime.CompilerServices;

namespace PririVio.Model.EventModels
{
    /// <summary>
    /// Marker type with no members. Only its type carries meaning.
    /// </summary>
    public class ChromeMainIsBack
    {
       

    }
}
