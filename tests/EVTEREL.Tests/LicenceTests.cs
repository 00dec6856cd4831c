using System;
using System.IO;
using pellaVo;
using pellaVo.Data;
using Xunit;

namespace EVTEREL.Tests
{
    /// <summary>
    /// The rules the licence check (cCore.VerifyRegistration, cRegistro) rests on: the product family read from
    /// the licence text, and the machine key check. No key for this machine is made.
    /// </summary>
    public class LicenceTests
    {
        [Theory]
        [InlineData("EGES-3400-1234-5678", gsUniqueID.Product.OneDemo)]
        [InlineData("EGES-3401-1234-5678", gsUniqueID.Product.OneRetail)]
        [InlineData("EGES-3410-1234-5678", gsUniqueID.Product.ProDemo)]
        [InlineData("EGES-3411-1234-5678", gsUniqueID.Product.ProRetail)]
        [InlineData("EGES-3412-1234-5678", gsUniqueID.Product.ActRetail)]
        [InlineData("EGES-3501-1234-5678", gsUniqueID.Product.Nano)]
        [InlineData("EGES-3510-1234-5678", gsUniqueID.Product.DroidDemo)]
        [InlineData("EGES-3511-1234-5678", gsUniqueID.Product.DroidRetail)]
        [InlineData("EGES-3600-1234-5678", gsUniqueID.Product.ProServerDemo)]
        [InlineData("eges-3601-1234-5678", gsUniqueID.Product.ProServerRetail)]
        public void VerifySWReadsTheProductFamilyFromTheLicence(string licencia, gsUniqueID.Product product)
        {
            Assert.Equal(product, gsUniqueID.VerifySW(licencia));
        }

        [Theory]
        [InlineData("EGES-3402-1234-5678")]
        [InlineData("EGES-34")]
        public void VerifySWRefusesAMalformedLicence(string licencia)
        {
            Assert.Equal(gsUniqueID.Product.Piracy, gsUniqueID.VerifySW(licencia));
        }

        [Fact]
        public void VerifyHWRefusesAKeyThatDoesNotMatchTheMachine()
        {
            Assert.Equal(gsUniqueID.Product.Piracy, gsUniqueID.VerifyHW(gsUniqueID.GetUniqueID(""), "1234-5678"));
        }
    }

    /// <summary>
    /// cCore.VerifyRegistration, as the start calls it, on the local and main connections made from the program's
    /// shipped schema: settings that make no licence of this machine are refused and the three are cleared.
    /// </summary>
    public class RegistrationLicenceTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "lic" + Guid.NewGuid().ToString("N"));

        public RegistrationLicenceTests()
        {
            Directory.CreateDirectory(dir);
            Sdf.Make(Path.Combine(dir, "sg_v2.sdf"), Path.Combine("Databases", "sg_v2.sql"));
            Sdf.Connect("local", Path.Combine(dir, "sg_v2.sdf"));
            Sdf.Connect("main", Path.Combine(dir, "sg_v2.sdf"));
        }

        public void Dispose()
        {
            gsCommon.gsGDC.DeleteConnection("local");
            gsCommon.gsGDC.DeleteConnection("main");
            Directory.Delete(dir, true);
        }

        // cCore is internal to EVTEREL.exe.
        static bool VerifyRegistration()
        {
            return (bool)typeof(cTargetDatabaseVersion).Assembly.GetType("EVTEREL.cCore").GetMethod("VerifyRegistration").Invoke(null, null);
        }

        static void AssertCleared()
        {
            foreach (string codigo in new[] { "LICENCIA", "CLAVE", "CONTRACLAVE" })
                Assert.Equal("", gsConfigData.GetConfig("CAJA", codigo));
        }

        [Fact]
        public void EmptyLicenceSettingsAreRefused()
        {
            Assert.False(VerifyRegistration());
            AssertCleared();
        }

        [Fact]
        public void KeyOfAnotherMachineIsRefusedAndTheLicenceSettingsCleared()
        {
            Assert.True(gsConfigData.SetConfig("CAJA", "LICENCIA", "EGES-3411-1234-5678"));
            Assert.True(gsConfigData.SetConfig("CAJA", "CLAVE", "ANOTHER-MACHINE"));
            Assert.True(gsConfigData.SetConfig("CAJA", "CONTRACLAVE", "1234-5678"));

            Assert.False(VerifyRegistration());
            AssertCleared();
        }
    }
}
