/*
 * Walks the id store through clear, write and clear. It reads through a second store instance to
 * show the id persists beyond one object, and checks that a blank id is refused.
 */
using CyroDex.Agent.Core.Infrastructure;

namespace CyroDex.Agent.Tests;

[Collection("central service")]
public sealed class AgentIdentityStoreTests
{
    [Fact]
    public void The_agent_id_is_written_read_and_cleared()
    {
        var store = new AgentIdentityStore();
        store.Clear();
        Assert.Equal("", store.Read());

        store.Write("agent-1");
        Assert.Equal("agent-1", new AgentIdentityStore().Read());

        store.Clear();
        Assert.Equal("", store.Read());
        Assert.Throws<ArgumentException>(() => store.Write(" "));
    }
}
