// UploadTaskManager.cs imports TORMETO.HubCore and TORMETO.HubCore.Extensions, and TormetoOneTimeToken.cs
// imports TORMETO.BaseFramework (net48, not referenced by this net8.0 program); none of them holds a member
// these files call (ToSeirekiString is in the global Extensions class). The namespaces are declared here
// so that the imports resolve.
namespace TORMETO.BaseFramework
{
}

namespace TORMETO.HubCore
{
}

namespace TORMETO.HubCore.Extensions
{
}
