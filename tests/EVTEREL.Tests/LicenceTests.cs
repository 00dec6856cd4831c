using pellaVo;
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
        [InlineData("1234-EGES-3400-5678")]
        [InlineData("EGES-34")]
        [InlineData("")]
        [InlineData(null)]
        public void VerifySWRefusesAMalformedLicence(string licencia)
        {
            Assert.Equal(gsUniqueID.Product.Piracy, gsUniqueID.VerifySW(licencia));
        }

        [Fact]
        public void VerifyHWRefusesAKeyThatDoesNotMatchTheMachine()
        {
            Assert.Equal(gsUniqueID.Product.Piracy, gsUniqueID.VerifyHW(gsUniqueID.GetUniqueID(""), "1234-5678"));
            Assert.Equal(gsUniqueID.Product.Piracy, gsUniqueID.VerifyHW("ANOTHER-MACHINE", ""));
        }
    }
}
