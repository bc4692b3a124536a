namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// 業務制約のメッセージと制約コードです。メッセージは波かっこを含みません (string.Format にもう一度渡されることがあるため)。
    /// エンティティの引数はコード・名称を IMasterCode / IMasterName (無ければ同名のプロパティ) から取ります。
    /// </summary>
    public static class ErrorMessageConstraint
    {
        #region 制約コード

        /// <summary>制約コード 001 です。</summary>
        public const string ErrorNumber1 = "001";

        /// <summary>制約コード 002 です。</summary>
        public const string ErrorNumber2 = "002";

        /// <summary>制約コード 003 です。</summary>
        public const string ErrorNumber3 = "003";

        /// <summary>制約コード 004 です。</summary>
        public const string ErrorNumber4 = "004";

        /// <summary>制約コード 005 です。</summary>
        public const string ErrorNumber5 = "005";

        /// <summary>制約コード 007 です。</summary>
        public const string ErrorNumber7 = "007";

        /// <summary>制約コード 008 です。</summary>
        public const string ErrorNumber8 = "008";

        /// <summary>制約コード 010 です。</summary>
        public const string ErrorNumber10 = "010";
        #endregion

        #region 定型メッセージ

        /// <summary>会社の連結 ID が一致しないため処理できません。</summary>
        public const string GetCompChainIdMessage1 = "会社の連結 ID が一致しないため処理できません。";

        /// <summary>前期の会社と連結 ID が一致しないため処理できません。</summary>
        public const string GetCompChainIdMessage2 = "前期の会社と連結 ID が一致しないため処理できません。";

        /// <summary>更新先の会社の期が続いていないため処理できません。</summary>
        public const string GetNotChainUpdateTargetCompTermMessage3 = "更新先の会社の期が続いていないため処理できません。";
        #endregion

        #region メッセージ

        /// <summary>
        /// 対象が存在しないときのメッセージを作成します。
        /// </summary>
        /// <param name="entityName">entityName</param>
        /// <returns>メッセージ</returns>
        public static string GetNotExistMessage1(string entityName)
        {
            return "指定した" + entityName + "は存在しません。ほかの利用者に削除された可能性があります。";
        }

        /// <summary>
        /// 名称を示して対象が存在しないときのメッセージを作成します。
        /// </summary>
        /// <param name="entityName">entityName</param>
        /// <param name="entity">entity</param>
        /// <returns>メッセージ</returns>
        public static string GetNotExistMessage2(string entityName, object entity)
        {
            return "指定した" + entityName + "[" + EntityText.GetName(entity) + "]は存在しません。ほかの利用者に削除された可能性があります。";
        }

        /// <summary>
        /// コードと名称を示して対象が存在しないときのメッセージを作成します。
        /// </summary>
        /// <param name="entityName">entityName</param>
        /// <param name="entity">entity</param>
        /// <returns>メッセージ</returns>
        public static string GetNotExistMessage3(string entityName, object entity)
        {
            return "指定した" + entityName + "[" + EntityText.GetCodeAndName(entity) + "]は存在しません。ほかの利用者に削除された可能性があります。";
        }

        /// <summary>
        /// 利用者を示して対象が存在しないときのメッセージを作成します。
        /// </summary>
        /// <param name="entityName">entityName</param>
        /// <param name="entity">entity</param>
        /// <returns>メッセージ</returns>
        public static string GetNotExistMessage3_AreaUser(string entityName, object entity)
        {
            return "指定した" + entityName + "[" + EntityText.GetName(entity) + "]は存在しません。ほかの利用者に削除された可能性があります。";
        }

        /// <summary>
        /// 対象がほかの利用者に更新されていたときのメッセージを作成します。
        /// </summary>
        /// <param name="entityName">entityName</param>
        /// <returns>メッセージ</returns>
        public static string GetUpdateMessage1(string entityName)
        {
            return "指定した" + entityName + "はほかの利用者によって更新されています。もう一度データを読み込んでください。";
        }

        /// <summary>
        /// 名称を示して対象が更新されていたときのメッセージを作成します。
        /// </summary>
        /// <param name="entityName">entityName</param>
        /// <param name="entity">entity</param>
        /// <returns>メッセージ</returns>
        public static string GetUpdateMessage2(string entityName, object entity)
        {
            return "指定した" + entityName + "[" + EntityText.GetName(entity) + "]はほかの利用者によって更新されています。もう一度データを読み込んでください。";
        }

        /// <summary>
        /// コードと名称を示して対象が更新されていたときのメッセージを作成します。
        /// </summary>
        /// <param name="entityName">entityName</param>
        /// <param name="entity">entity</param>
        /// <returns>メッセージ</returns>
        public static string GetUpdateMessage3(string entityName, object entity)
        {
            return "指定した" + entityName + "[" + EntityText.GetCodeAndName(entity) + "]はほかの利用者によって更新されています。もう一度データを読み込んでください。";
        }

        /// <summary>
        /// 利用者を示して対象が更新されていたときのメッセージを作成します。
        /// </summary>
        /// <param name="entityName">entityName</param>
        /// <param name="entity">entity</param>
        /// <returns>メッセージ</returns>
        public static string GetUpdateMessage3_AreaUser(string entityName, object entity)
        {
            return "指定した" + entityName + "[" + EntityText.GetName(entity) + "]はほかの利用者によって更新されています。もう一度データを読み込んでください。";
        }

        /// <summary>
        /// 税区分を示して対象が更新されていたときのメッセージを作成します。
        /// </summary>
        /// <param name="entityName">entityName</param>
        /// <param name="entity">entity</param>
        /// <returns>メッセージ</returns>
        public static string GetUpdateMessage3_TaxClass(string entityName, object entity)
        {
            return "指定した" + entityName + "[" + EntityText.GetCodeAndName(entity) + "]はほかの利用者によって更新されています。もう一度データを読み込んでください。";
        }

        /// <summary>
        /// コードが重複しているときのメッセージを作成します。
        /// </summary>
        /// <param name="entityName">entityName</param>
        /// <param name="entity">entity</param>
        /// <returns>メッセージ</returns>
        public static string GetUniqueCodeMessage1(string entityName, object entity)
        {
            return entityName + "のコード[" + EntityText.GetCode(entity) + "]はすでに登録されています。";
        }

        /// <summary>
        /// コードを示してコードが重複しているときのメッセージを作成します。
        /// </summary>
        /// <param name="entityName">entityName</param>
        /// <param name="code">code</param>
        /// <returns>メッセージ</returns>
        public static string GetUniqueCodeMessage2(string entityName, string code)
        {
            return entityName + "のコード[" + code + "]はすでに登録されています。";
        }

        /// <summary>
        /// 拡張コードが重複しているときのメッセージを作成します。
        /// </summary>
        /// <param name="entityName">entityName</param>
        /// <param name="entity">entity</param>
        /// <returns>メッセージ</returns>
        public static string GetUniqueExtendedCodeMessage1(string entityName, object entity)
        {
            return entityName + "の拡張コード[" + EntityText.GetCode(entity) + "]はすでに登録されています。";
        }

        /// <summary>
        /// 拡張コードを示して拡張コードが重複しているときのメッセージを作成します。
        /// </summary>
        /// <param name="entityName">entityName</param>
        /// <param name="code">code</param>
        /// <returns>メッセージ</returns>
        public static string GetUniqueExtendedCodeMessage2(string entityName, string code)
        {
            return entityName + "の拡張コード[" + code + "]はすでに登録されています。";
        }

        /// <summary>
        /// ID が重複しているときのメッセージを作成します。
        /// </summary>
        /// <param name="entityName">entityName</param>
        /// <param name="id">id</param>
        /// <returns>メッセージ</returns>
        public static string GetUniqueIdMessage1(string entityName, object id)
        {
            return entityName + "のID[" + EntityText.GetId(id) + "]はすでに登録されています。";
        }

        /// <summary>
        /// 対象がすでに登録されているときのメッセージを作成します。
        /// </summary>
        /// <param name="entityName">entityName</param>
        /// <returns>メッセージ</returns>
        public static string GetUniqueIdMessage2(string entityName)
        {
            return "指定した" + entityName + "はすでに登録されています。";
        }

        /// <summary>
        /// 名称が重複しているときのメッセージを作成します。
        /// </summary>
        /// <param name="entityName">entityName</param>
        /// <param name="entity">entity</param>
        /// <returns>メッセージ</returns>
        public static string GetUniqueNameMessage(string entityName, object entity)
        {
            return entityName + "の名称[" + EntityText.GetName(entity) + "]はすでに登録されています。";
        }

        /// <summary>
        /// 名称を示して名称が重複しているときのメッセージを作成します。
        /// </summary>
        /// <param name="entityName">entityName</param>
        /// <param name="name">name</param>
        /// <returns>メッセージ</returns>
        public static string GetUniqueNameMessage2(string entityName, string name)
        {
            return entityName + "の名称[" + name + "]はすでに登録されています。";
        }

        /// <summary>
        /// 名称が重複しているときのメッセージ (別の表現)を作成します。
        /// </summary>
        /// <param name="entityName">entityName</param>
        /// <param name="name">name</param>
        /// <returns>メッセージ</returns>
        public static string GetUniqueNameMessage3(string entityName, string name)
        {
            return "同じ名称[" + name + "]の" + entityName + "がすでに登録されています。";
        }

        /// <summary>
        /// 名称が重複しているときのメッセージ (名称を示さない)を作成します。
        /// </summary>
        /// <param name="entityName">entityName</param>
        /// <returns>メッセージ</returns>
        public static string GetUniqueNameMessage4(string entityName)
        {
            return "同じ名称の" + entityName + "がすでに登録されています。";
        }

        /// <summary>
        /// 参照先が存在しないときのメッセージを作成します。
        /// </summary>
        /// <param name="entityName">entityName</param>
        /// <param name="refEntityName">refEntityName</param>
        /// <returns>メッセージ</returns>
        public static string GetNotExistRefMasterMessage1(string entityName, string refEntityName)
        {
            return "指定した" + refEntityName + "は存在しないため、" + entityName + "を登録できません。";
        }

        /// <summary>
        /// 名称を示して参照先が存在しないときのメッセージを作成します。
        /// </summary>
        /// <param name="entityName">entityName</param>
        /// <param name="entity">entity</param>
        /// <param name="refEntityName">refEntityName</param>
        /// <returns>メッセージ</returns>
        public static string GetNotExistRefMasterMessage2(string entityName, object entity, string refEntityName)
        {
            return "指定した" + refEntityName + "は存在しないため、" + entityName + "[" + EntityText.GetName(entity) + "]を登録できません。";
        }

        /// <summary>
        /// コードと名称を示して参照先が存在しないときのメッセージを作成します。
        /// </summary>
        /// <param name="entityName">entityName</param>
        /// <param name="entity">entity</param>
        /// <param name="refEntityName">refEntityName</param>
        /// <returns>メッセージ</returns>
        public static string GetNotExistRefMasterMessage3(string entityName, object entity, string refEntityName)
        {
            return "指定した" + refEntityName + "は存在しないため、" + entityName + "[" + EntityText.GetCodeAndName(entity) + "]を登録できません。";
        }

        /// <summary>
        /// コードと名称を示して参照先が存在しないときのメッセージを作成します。
        /// </summary>
        /// <param name="entityName">entityName</param>
        /// <param name="code">code</param>
        /// <param name="name">name</param>
        /// <param name="refEntityName">refEntityName</param>
        /// <returns>メッセージ</returns>
        public static string GetNotExistRefMasterMessage3(string entityName, string code, string name, string refEntityName)
        {
            return "指定した" + refEntityName + "は存在しないため、" + entityName + "[" + (code + " " + name).Trim() + "]を登録できません。";
        }

        /// <summary>
        /// 参照先が削除されていたときのメッセージを作成します。
        /// </summary>
        /// <param name="entityName">entityName</param>
        /// <param name="refEntityName">refEntityName</param>
        /// <returns>メッセージ</returns>
        public static string GetNotExistRefMasterMessage4(string entityName, string refEntityName)
        {
            return "指定した" + refEntityName + "はほかの利用者に削除されたため、" + entityName + "を登録できません。";
        }

        /// <summary>
        /// 参照先が存在しないときのメッセージ (対象を示さない)を作成します。
        /// </summary>
        /// <param name="refEntityName">refEntityName</param>
        /// <returns>メッセージ</returns>
        public static string GetNotExistRefMasterMessage5(string refEntityName)
        {
            return "指定した" + refEntityName + "は存在しません。";
        }

        /// <summary>
        /// ほかのデータから参照されているときのメッセージを作成します。
        /// </summary>
        /// <param name="entityName">entityName</param>
        /// <param name="refByEntityName">refByEntityName</param>
        /// <param name="verb">verb</param>
        /// <returns>メッセージ</returns>
        public static string GetRefByMessage(string entityName, string refByEntityName, string verb)
        {
            return "指定した" + entityName + "は" + refByEntityName + "で使用されているため" + verb + "できません。";
        }

        /// <summary>
        /// コードと名称を示してほかのデータから参照されているときのメッセージを作成します。
        /// </summary>
        /// <param name="entityName">entityName</param>
        /// <param name="entity">entity</param>
        /// <param name="refByEntityName">refByEntityName</param>
        /// <param name="verb">verb</param>
        /// <returns>メッセージ</returns>
        public static string GetRefByMessage2(string entityName, object entity, string refByEntityName, string verb)
        {
            return "指定した" + entityName + "[" + EntityText.GetCodeAndName(entity) + "]は" + refByEntityName + "で使用されているため" + verb + "できません。";
        }

        /// <summary>
        /// ほかの利用者がロックしているときのメッセージを作成します。
        /// </summary>
        /// <param name="entityName">entityName</param>
        /// <param name="userName">userName</param>
        /// <returns>メッセージ</returns>
        public static string GetLockMessage1(string entityName, string userName)
        {
            return "指定した" + entityName + "は" + userName + "さんが使用中です。しばらくしてからもう一度実行してください。";
        }

        /// <summary>
        /// ほかの利用者がロックしているため操作できないときのメッセージを作成します。
        /// </summary>
        /// <param name="entityName">entityName</param>
        /// <param name="userName">userName</param>
        /// <param name="targetName">targetName</param>
        /// <param name="verb">verb</param>
        /// <returns>メッセージ</returns>
        public static string GetLockMessage4(string entityName, string userName, string targetName, string verb)
        {
            return entityName + "[" + targetName + "]は" + userName + "さんが使用中のため" + verb + "できません。";
        }

        /// <summary>
        /// 対象がロックされていないときのメッセージを作成します。
        /// </summary>
        /// <param name="entityName">entityName</param>
        /// <returns>メッセージ</returns>
        public static string GetLockedMessage(string entityName)
        {
            return "指定した" + entityName + "はロックされていません。";
        }

        /// <summary>
        /// マスターがロックされているときのメッセージを作成します。
        /// </summary>
        /// <param name="masterName">masterName</param>
        /// <param name="operateName">operateName</param>
        /// <returns>メッセージ</returns>
        public static string GetMasterLockMessage1(string masterName, string operateName)
        {
            return "指定した" + masterName + "はロックされているため" + operateName + "できません。";
        }

        /// <summary>
        /// 対象を示してマスターがロックされているときのメッセージを作成します。
        /// </summary>
        /// <param name="masterName">masterName</param>
        /// <param name="targetName">targetName</param>
        /// <param name="operateName">operateName</param>
        /// <returns>メッセージ</returns>
        public static string GetMasterLockMessage2(string masterName, string targetName, string operateName)
        {
            return masterName + "[" + targetName + "]はロックされているため" + operateName + "できません。";
        }

        /// <summary>
        /// コードと名称を示してマスターがロックされているときのメッセージを作成します。
        /// </summary>
        /// <param name="masterName">masterName</param>
        /// <param name="code">code</param>
        /// <param name="name">name</param>
        /// <param name="operateName">operateName</param>
        /// <returns>メッセージ</returns>
        public static string GetMasterLockMessage3(string masterName, string code, string name, string operateName)
        {
            return masterName + "[" + code + " " + name + "]はロックされているため" + operateName + "できません。";
        }

        /// <summary>
        /// 参照先のマスターがロックされているときのメッセージを作成します。
        /// </summary>
        /// <param name="refMasterName">refMasterName</param>
        /// <param name="operateName">operateName</param>
        /// <returns>メッセージ</returns>
        public static string GetRefMasterLockMessage1(string refMasterName, string operateName)
        {
            return "参照している" + refMasterName + "がロックされているため" + operateName + "できません。";
        }

        /// <summary>
        /// 参照先のマスターがロックされているときのメッセージ (操作を示さない)を作成します。
        /// </summary>
        /// <param name="refMasterName">refMasterName</param>
        /// <returns>メッセージ</returns>
        public static string GetRefMasterLockMessage5(string refMasterName)
        {
            return "参照している" + refMasterName + "がロックされています。";
        }

        /// <summary>
        /// 部門管理をしていないときのメッセージを作成します。
        /// </summary>
        /// <param name="entityName">entityName</param>
        /// <returns>メッセージ</returns>
        public static string GetBuManageModeMessage1(string entityName)
        {
            return "部門管理をしていないため、" + entityName + "は使用できません。";
        }

        /// <summary>
        /// 部門管理の設定と項目が合わないときのメッセージを作成します。
        /// </summary>
        /// <param name="entityName">entityName</param>
        /// <param name="itemName">itemName</param>
        /// <param name="buName">buName</param>
        /// <returns>メッセージ</returns>
        public static string GetBuManageModeMessage3(string entityName, string itemName, string buName)
        {
            return entityName + "の" + itemName + "は" + buName + "の部門管理の設定と合いません。";
        }

        /// <summary>
        /// 部門管理をしていないため指定できないときのメッセージを作成します。
        /// </summary>
        /// <param name="entityName">entityName</param>
        /// <param name="buName">buName</param>
        /// <returns>メッセージ</returns>
        public static string GetBuManageModeMessage4(string entityName, string buName)
        {
            return "部門管理をしていないため、" + entityName + "に" + buName + "は指定できません。";
        }

        /// <summary>
        /// データ領域が使用できないときのメッセージを作成します。
        /// </summary>
        /// <param name="areaKind">areaKind</param>
        /// <param name="dataAreaName">dataAreaName</param>
        /// <returns>メッセージ</returns>
        public static string GetDataAreaInfoStatus(string areaKind, string dataAreaName)
        {
            return areaKind + "[" + dataAreaName + "]は使用できない状態です。試用期間が過ぎているか、使用不可になっています。";
        }

        /// <summary>
        /// データ領域のデータバージョンが古いときのメッセージを作成します。
        /// </summary>
        /// <param name="areaKind">areaKind</param>
        /// <returns>メッセージ</returns>
        public static string GetOldDataVersion(string areaKind)
        {
            return areaKind + "のデータバージョンが古いため処理できません。";
        }

        /// <summary>
        /// 利用者が削除されているときのメッセージを作成します。
        /// </summary>
        /// <param name="userId">userId</param>
        /// <returns>メッセージ</returns>
        public static string GetDeletedUserMessage(string userId)
        {
            return "利用者[" + userId + "]は削除されています。";
        }

        /// <summary>
        /// データ領域がすでに存在するときのメッセージを作成します。
        /// </summary>
        /// <param name="dataAreaName">dataAreaName</param>
        /// <returns>メッセージ</returns>
        public static string GetExistsDataAreaMessage1(string dataAreaName)
        {
            return "データ領域[" + dataAreaName + "]はすでに存在します。";
        }

        /// <summary>
        /// ほかの利用者がデータ領域を使用中のときのメッセージを作成します。
        /// </summary>
        /// <param name="dataAreaName">dataAreaName</param>
        /// <returns>メッセージ</returns>
        public static string GetOtherDataAreaUserMessage1(string dataAreaName)
        {
            return "データ領域[" + dataAreaName + "]はほかの利用者が使用中です。";
        }
        #endregion
    }
}
