/*
 * Generic contract to read and store a class-typed value through a BPContext; Set's overwrites
 * flag defaults to false.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
    interface ICacheTool<T> where T : class
    {
        T Get(BPContext context);

        void Set(T data, BPContext context, bool overwrites = false);
    }
}
