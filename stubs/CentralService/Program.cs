// Stand-in for the central CyroDex service: see CentralServiceStub.cs.
using CyroDex.CentralService.Stub;

CentralServiceStub.Create(args).Run();
