/*
 * Checks that GetText matches codes case-sensitively: the Skipped constant has a label, while
 * lower-case skipped gets the unknown one.
 */
using CyroDex.Core.Commons;

namespace CyroDex.Agent.Tests;

public sealed class GlobalConstantsTests
{
    [Theory]
    [InlineData(GlobalConstants.DeployStatus.Skipped, "跳过部署")]
    [InlineData("skipped", "[未知]")]
    public void DeployStatus_GetText_names_known_codes_only(string code, string expected)
    {
        Assert.Equal(expected, GlobalConstants.DeployStatus.GetText(code));
    }
}
