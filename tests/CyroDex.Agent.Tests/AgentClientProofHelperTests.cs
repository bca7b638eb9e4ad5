/*
 * Checks that the proof covers each of the eight string fields passed to ComputeProof. Changing
 * any single field must give a proof that FixedTimeEquals rejects, while recomputing from the same
 * fields must match.
 */
using CyroDex.Core.Hosting.Security;

namespace CyroDex.Agent.Tests;

public sealed class AgentClientProofHelperTests
{
    private static readonly string[] Fields =
        { "v1", "1700000000", "nonce", "POST", "/api/agent/heartbeat", "ABCD", "jti", "key-id" };

    /// <summary>
    /// Maps the array in order onto the proof arguments and holds the second argument fixed, so
    /// only the listed fields vary.
    /// </summary>
    private static string Compute(string[] fields)
    {
        return AgentClientProofHelper.ComputeProof(
            fields[0], Convert.ToBase64String(new byte[32]), fields[1], fields[2], fields[3],
            fields[4], fields[5], fields[6], fields[7]);
    }

    [Fact]
    public void Changing_any_one_field_changes_the_proof()
    {
        var proof = Compute(Fields);

        for (var index = 0; index < Fields.Length; index++)
        {
            var changed = (string[])Fields.Clone();
            // Appending one character alters exactly one field per pass, for example POST becomes
            // POSTx. The field's original value serves as the failure message.
            changed[index] += "x";
            Assert.False(AgentClientProofHelper.FixedTimeEquals(proof, Compute(changed)), Fields[index]);
        }

        Assert.True(AgentClientProofHelper.FixedTimeEquals(proof, Compute(Fields)));
    }
}
