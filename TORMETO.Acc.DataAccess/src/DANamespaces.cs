// 業務コンポーネントが using で取り込む TORMETO.Acc.DataAccess 配下の名前空間です。
namespace TORMETO.Acc.DataAccess.Data { internal static class NamespaceMarker { } }
namespace TORMETO.Acc.DataAccess.Master { internal static class NamespaceMarker { } }
namespace TORMETO.Acc.DataAccess.Constraints.List { internal static class NamespaceMarker { } }
namespace TORMETO.Acc.DataAccess.Adapters { internal static class NamespaceMarker { } }
