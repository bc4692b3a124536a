// Stand-in for the Hnx8.ReadJEnc package, which no registry here serves.
// The upload tool only imports the namespace (App.cs: using Hnx8.ReadJEnc;) and uses none of its
// members, so the namespace is declared empty. The sidecar CSV encoding is detected in
// UserPropertyCsvHelper instead.
namespace Hnx8.ReadJEnc
{
}
