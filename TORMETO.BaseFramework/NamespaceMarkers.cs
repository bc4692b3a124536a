// 001・002・006 のファイルが using で取り込む名前空間のうち、使う型を持たないものの宣言です。
// 各名前空間に内部の目印の型を 1 つだけ置きます。

namespace TORMETO.BaseFramework.Authorization
{
    /// <summary>名前空間 TORMETO.BaseFramework.Authorization の目印です。</summary>
    internal static class NamespaceMarker
    {
    }
}

namespace TORMETO.BaseFramework.BusinessComponent.Constraints
{
    /// <summary>名前空間 TORMETO.BaseFramework.BusinessComponent.Constraints の目印です。</summary>
    internal static class NamespaceMarker
    {
    }
}

namespace TORMETO.BaseFramework.BusinessComponent.MasterLock
{
    /// <summary>名前空間 TORMETO.BaseFramework.BusinessComponent.MasterLock の目印です。</summary>
    internal static class NamespaceMarker
    {
    }
}

namespace TORMETO.BaseFramework.BusinessComponent.Proxy
{
    /// <summary>名前空間 TORMETO.BaseFramework.BusinessComponent.Proxy の目印です。</summary>
    internal static class NamespaceMarker
    {
    }
}

namespace TORMETO.BaseFramework.BusinessComponent.Tool
{
    /// <summary>名前空間 TORMETO.BaseFramework.BusinessComponent.Tool の目印です。</summary>
    internal static class NamespaceMarker
    {
    }
}

namespace TORMETO.BaseFramework.BusinessComponent.Validations
{
    /// <summary>名前空間 TORMETO.BaseFramework.BusinessComponent.Validations の目印です。</summary>
    internal static class NamespaceMarker
    {
    }
}

namespace TORMETO.BaseFramework.BusinessComponent.ZeikinGroup
{
    /// <summary>名前空間 TORMETO.BaseFramework.BusinessComponent.ZeikinGroup の目印です。</summary>
    internal static class NamespaceMarker
    {
    }
}

namespace TORMETO.BaseFramework.BusinessOperation
{
    /// <summary>名前空間 TORMETO.BaseFramework.BusinessOperation の目印です。</summary>
    internal static class NamespaceMarker
    {
    }
}

namespace TORMETO.BaseFramework.BusinessResource
{
    /// <summary>名前空間 TORMETO.BaseFramework.BusinessResource の目印です。</summary>
    internal static class NamespaceMarker
    {
    }
}

namespace TORMETO.BaseFramework.ClientLayer
{
    /// <summary>名前空間 TORMETO.BaseFramework.ClientLayer の目印です。</summary>
    internal static class NamespaceMarker
    {
    }
}

namespace TORMETO.BaseFramework.Common
{
    /// <summary>名前空間 TORMETO.BaseFramework.Common の目印です。</summary>
    internal static class NamespaceMarker
    {
    }
}

namespace TORMETO.BaseFramework.CommonForApplication
{
    /// <summary>名前空間 TORMETO.BaseFramework.CommonForApplication の目印です。</summary>
    internal static class NamespaceMarker
    {
    }
}

namespace TORMETO.BaseFramework.Context
{
    /// <summary>名前空間 TORMETO.BaseFramework.Context の目印です。</summary>
    internal static class NamespaceMarker
    {
    }
}

namespace TORMETO.BaseFramework.Data
{
    /// <summary>名前空間 TORMETO.BaseFramework.Data の目印です。</summary>
    internal static class NamespaceMarker
    {
    }
}

namespace TORMETO.BaseFramework.DataAccessComponent
{
    /// <summary>名前空間 TORMETO.BaseFramework.DataAccessComponent の目印です。</summary>
    internal static class NamespaceMarker
    {
    }
}

namespace TORMETO.BaseFramework.ExceptionHandling
{
    /// <summary>名前空間 TORMETO.BaseFramework.ExceptionHandling の目印です。</summary>
    internal static class NamespaceMarker
    {
    }
}

namespace TORMETO.BaseFramework.Expansion
{
    /// <summary>名前空間 TORMETO.BaseFramework.Expansion の目印です。</summary>
    internal static class NamespaceMarker
    {
    }
}

namespace TORMETO.BaseFramework.Expression.V3
{
    /// <summary>名前空間 TORMETO.BaseFramework.Expression.V3 の目印です。</summary>
    internal static class NamespaceMarker
    {
    }
}

namespace TORMETO.BaseFramework.Instrumentation
{
    /// <summary>名前空間 TORMETO.BaseFramework.Instrumentation の目印です。</summary>
    internal static class NamespaceMarker
    {
    }
}

namespace TORMETO.BaseFramework.OperationLog
{
    /// <summary>名前空間 TORMETO.BaseFramework.OperationLog の目印です。</summary>
    internal static class NamespaceMarker
    {
    }
}

namespace TORMETO.BaseFramework.Tools
{
    /// <summary>名前空間 TORMETO.BaseFramework.Tools の目印です。</summary>
    internal static class NamespaceMarker
    {
    }
}

namespace TORMETO.BaseFramework.Validation
{
    /// <summary>名前空間 TORMETO.BaseFramework.Validation の目印です。</summary>
    internal static class NamespaceMarker
    {
    }
}

namespace TORMETO.BaseFramework.YsfLogic
{
    /// <summary>名前空間 TORMETO.BaseFramework.YsfLogic の目印です。</summary>
    internal static class NamespaceMarker
    {
    }
}

namespace TORMETO.BusinessComponent
{
    /// <summary>名前空間 TORMETO.BusinessComponent の目印です。</summary>
    internal static class NamespaceMarker
    {
    }
}

namespace TORMETO.BusinessComponent.BCFramework
{
    /// <summary>名前空間 TORMETO.BusinessComponent.BCFramework の目印です。</summary>
    internal static class NamespaceMarker
    {
    }
}

namespace TORMETO.BusinessComponent.BMCommon
{
    /// <summary>名前空間 TORMETO.BusinessComponent.BMCommon の目印です。</summary>
    internal static class NamespaceMarker
    {
    }
}

namespace TORMETO.BusinessComponent.Config
{
    /// <summary>名前空間 TORMETO.BusinessComponent.Config の目印です。</summary>
    internal static class NamespaceMarker
    {
    }
}

namespace TORMETO.BusinessComponent.Cooperation
{
    /// <summary>名前空間 TORMETO.BusinessComponent.Cooperation の目印です。</summary>
    internal static class NamespaceMarker
    {
    }
}

namespace TORMETO.BusinessComponent.Event
{
    /// <summary>名前空間 TORMETO.BusinessComponent.Event の目印です。</summary>
    internal static class NamespaceMarker
    {
    }
}

namespace TORMETO.BusinessComponent.Financial
{
    /// <summary>名前空間 TORMETO.BusinessComponent.Financial の目印です。</summary>
    internal static class NamespaceMarker
    {
    }
}

namespace TORMETO.BusinessComponent.FinancialAnalysis
{
    /// <summary>名前空間 TORMETO.BusinessComponent.FinancialAnalysis の目印です。</summary>
    internal static class NamespaceMarker
    {
    }
}

namespace TORMETO.BusinessComponent.Global
{
    /// <summary>名前空間 TORMETO.BusinessComponent.Global の目印です。</summary>
    internal static class NamespaceMarker
    {
    }
}

namespace TORMETO.BusinessComponent.HQMstBMgr
{
    /// <summary>名前空間 TORMETO.BusinessComponent.HQMstBMgr の目印です。</summary>
    internal static class NamespaceMarker
    {
    }
}

namespace TORMETO.BusinessComponent.Integration
{
    /// <summary>名前空間 TORMETO.BusinessComponent.Integration の目印です。</summary>
    internal static class NamespaceMarker
    {
    }
}

namespace TORMETO.BusinessComponent.Master
{
    /// <summary>名前空間 TORMETO.BusinessComponent.Master の目印です。</summary>
    internal static class NamespaceMarker
    {
    }
}

namespace TORMETO.BusinessComponent.Services
{
    /// <summary>名前空間 TORMETO.BusinessComponent.Services の目印です。</summary>
    internal static class NamespaceMarker
    {
    }
}

namespace TORMETO.BusinessComponent.Tools
{
    /// <summary>名前空間 TORMETO.BusinessComponent.Tools の目印です。</summary>
    internal static class NamespaceMarker
    {
    }
}

namespace TORMETO.BusinessComponent.Util
{
    /// <summary>名前空間 TORMETO.BusinessComponent.Util の目印です。</summary>
    internal static class NamespaceMarker
    {
    }
}

namespace TORMETO.BusinessEntity
{
    /// <summary>名前空間 TORMETO.BusinessEntity の目印です。</summary>
    internal static class NamespaceMarker
    {
    }
}

namespace TORMETO.BusinessEntity.Spec
{
    /// <summary>名前空間 TORMETO.BusinessEntity.Spec の目印です。</summary>
    internal static class NamespaceMarker
    {
    }
}

namespace TORMETO.Log
{
    /// <summary>名前空間 TORMETO.Log の目印です。</summary>
    internal static class NamespaceMarker
    {
    }
}

namespace TORMETO.Services.DataAccessExtension
{
    /// <summary>名前空間 TORMETO.Services.DataAccessExtension の目印です。</summary>
    internal static class NamespaceMarker
    {
    }
}

namespace TORMETO.Services.Framework.Controls
{
    /// <summary>名前空間 TORMETO.Services.Framework.Controls の目印です。</summary>
    internal static class NamespaceMarker
    {
    }
}

namespace TORMETO.Services.Interface.FW
{
    /// <summary>名前空間 TORMETO.Services.Interface.FW の目印です。</summary>
    internal static class NamespaceMarker
    {
    }
}

namespace TORMETO.Services.Logging.Standard
{
    /// <summary>名前空間 TORMETO.Services.Logging.Standard の目印です。</summary>
    internal static class NamespaceMarker
    {
    }
}
