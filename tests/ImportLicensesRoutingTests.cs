using LicenseManager;

namespace LicenseServices.Tests
{
    using Xunit;

    /// <summary>
    /// The rules of the license import box.
    /// </summary>
    public class ImportLicensesRoutingTests
    {
        [Fact]
        public void AGoodListGivesTheIdsOfItsLines()
        {
            ImportLicensesResult result = ImportLicensesRouting.ValidateLicensesAddString(
                "Designer,9b2e4f7a-0c1d-4e5f-8a9b-0c1d2e3f4a5b\r\n\r\nViewer, 1c2d3e4f-5a6b-4c7d-8e9f-a0b1c2d3e4f5\n");

            Assert.True(result.Success);
            Assert.Equal(new[] { "9b2e4f7a-0c1d-4e5f-8a9b-0c1d2e3f4a5b", "1c2d3e4f-5a6b-4c7d-8e9f-a0b1c2d3e4f5" }, result.LicenseIds);
        }

        [Theory]
        [InlineData("Designer", "Line 1 is not \"Name,Id\".")]
        [InlineData("Designer,9b2e4f7a-0c1d-4e5f-8a9b-0c1d2e3f4a5b\n ,1c2d3e4f-5a6b-4c7d-8e9f-a0b1c2d3e4f5", "Line 2 has no Name.")]
        [InlineData("Designer, ", "Line 1 has no Id.")]
        [InlineData("Designer,license-1", "Line 1 has an Id that is no license uuid.")]
        [InlineData(" \n", "Add \"Name,Id\" values to License Import box.")]
        public void EachMistakeIsShownByTheRule(string text, string message)
        {
            ImportLicensesResult result = ImportLicensesRouting.ValidateLicensesAddString(text);

            Assert.False(result.Success);
            Assert.True(result.HasErrorInfo);
            Assert.Equal(message, result.Error.HelpLink);
        }
    }
}
