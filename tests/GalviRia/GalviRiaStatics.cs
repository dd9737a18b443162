using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace PririVio.Tests.GalviRiaCommon
{
    /// <summary>
    /// Tests that touch GalviRia's static state (ConstOperation, Global) run one after another.
    /// GalviRia reads files as BaseDirectory + "GalviRia.exe", as a started program's base folder
    /// ends with a separator; xunit's test domain gives it without one, so the fixture adds it.
    /// </summary>
    [CollectionDefinition("GalviRia statics")]
    public class GalviRiaStatics : ICollectionFixture<GalviRiaBaseDirectory>
    {
    }

    public class GalviRiaBaseDirectory
    {
        public GalviRiaBaseDirectory()
        {
            string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            if (!baseDirectory.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                PropertyInfo setupProperty = typeof(AppDomain).GetProperty("SetupInformationNoCopy", BindingFlags.NonPublic | BindingFlags.Instance);
                ((AppDomainSetup)setupProperty.GetValue(AppDomain.CurrentDomain)).ApplicationBase = baseDirectory + Path.DirectorySeparatorChar;
            }
        }
    }
}
