/*
 * Builds the path of a script file in the Scripts folder under the application's base directory.
 * Because Path.Combine is used, an absolute fileName is returned on its own.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>PathCreator の補助機能です。</summary>
    public static class PathCreator
    {
        #region メソッド

        /// <summary>アプリケーションの Scripts フォルダーにあるスクリプトファイルのパスを作ります。</summary>
        public static string CreateScriptFilePath(string fileName)
        {
            return System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Scripts", fileName);
        }

        #endregion
    }
}
