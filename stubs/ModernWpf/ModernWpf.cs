// Stand-in for the ModernWpf package (ModernWpfUI), which no registry here serves.
// The upload tool only imports its namespaces (App.cs: using ModernWpf; Views/SettingPages.cs:
// using ModernWpf.Controls;) and uses none of its members, so the namespaces are declared empty.
namespace ModernWpf
{
}

namespace ModernWpf.Controls
{
}
