using System;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// コードと名称を持つマスターです。
    /// </summary>
    public interface IMasterCodeAndName : IMasterCode, IMasterName
    {

    }
}
