// Stand-in for IIS: the run states a site reports (see ServerManager.cs).
namespace Microsoft.Web.Administration;

public enum ObjectState
{
    Started,
    Stopped
}
