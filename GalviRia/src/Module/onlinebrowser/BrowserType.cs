/*
 * Holds one public string field, Type, and has no behavior.
 */
using System;

namespace GalviRia.Module.onlinebrowser
{
    public class BrowserType
    {
        public string Type;
    }
}
