/*
 * Holds the state for tax-return setting operations: the entity, master and lock names, and the
 * records loaded for them. Retrieve with one Id reads through DATaxInfo and keeps the first match
 * in Source. Retrieve with an Id list reads every listed Id with an IN condition into SourceList
 * and keeps that list for later calls. Both overloads pass forUpdate straight through to the
 * select.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TORMETO.ApplicationIntegration;
using TORMETO.TypeInterface;
using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework.BusinessComponent;


namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// BC消費税申告書設定項目のメソッドコンテキスト
    /// </summary>
    class BCTaxInfoMethodContext : BCMasterMethodContext, ICollectionMethodContext<BETaxInfo>
    {
        /// <summary>
        /// BETaxInfoを保持するリスト
        /// </summary>
        private List<BETaxInfo> m_SourceList = null;

        /// <summary>
        /// Exposes the list that the list overload of Retrieve fills. Setting it to a non-null
        /// value makes that overload return true without querying.
        /// </summary>
        public List<BETaxInfo> SourceList
        {
            get
            {
                return this.m_SourceList;
            }
            set
            {
                m_SourceList = value;
            }
        }


        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BCTaxInfoMethodContext() : base() { }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result"></param>
        public BCTaxInfoMethodContext(BusinessResult result)  : base(result){}

        /// <summary>
        /// エンティティ名
        /// </summary>
        public override string EntityName
        {
            get { return "消費税申告書設定項目"; }
        }

        /// <summary>
        /// マスター名
        /// </summary>
        public override string MasterName
        {
            get { return "消費税申告書設定項目"; }
        }

        /// <summary>
        /// ロック名
        /// </summary>
        public override string LockName
        {
            get { return "TaxInfo"; }
        }

        /// <summary>
        /// BETaxInfoを取得する
        /// </summary>
        /// <param name="id"></param>
        /// <param name="forUpdate"></param>
        /// <returns></returns>
        public override bool Retrieve(int id, bool forUpdate)
        {
            //消費税申告書設定項目を取得
            DATaxInfo da = DAFactory.Instance.CreateDATaxInfo();
            BETaxInfoCondition beTaxInfoCondition = new BETaxInfoCondition();
            beTaxInfoCondition.Id = id;
            List<BETaxInfo> beTaxInfoList = da.Select(beTaxInfoCondition, forUpdate);

            // An empty result returns false and leaves Source as it was. When several rows come
            // back, only the first is stored.
            if (0 < beTaxInfoList.Count)
            {
                //BE消費税申告書設定項目退避
                this.Source = beTaxInfoList[0];
                return true;
            }
            return false;
        }

        /// <summary>
        /// 指定IDのBETaxInfoをまとめて取得する
        /// </summary>
        /// <param name="idList"></param>
        /// <param name="forUpdate"></param>
        /// <returns></returns>
        public bool Retrieve(List<int> idList, bool forUpdate)
        {
            // A non-null list means an earlier call already loaded it. This call then returns true
            // without querying again, even if idList is different.
            if (m_SourceList != null)
            {
                return true;
            }
            // The list is created before the query. After an empty result it stays empty but
            // non-null, so a later call returns true.
            m_SourceList = new List<BETaxInfo>();

            DATaxInfo da = DAFactory.Instance.CreateDATaxInfo();
            BETaxInfoCondition beCond = new BETaxInfoCondition();
            // IdCollection with the In operator selects every row whose Id appears in idList.
            beCond.IdCollection = idList;
            beCond.IdOperator = WhereQueryOperator.In;
            List<BETaxInfo> beTaxInfoList = da.Select(beCond, forUpdate);

            if (beTaxInfoList.Count <= 0)
            {
                return false;
            }

            // Rows go into the list created just above, so it holds only this query's result.
            m_SourceList.AddRange(beTaxInfoList);

            return true;
        }

        public List<BETaxInfo> Targets
        {
            get;
            set;
        }
    }
}
