/*
 * Stores Saas2Parameter objects in a list and finds them by position or by name. Name lookups use
 * the first entry whose ParameterName matches, ignoring case. Add, Insert and SetParameter cast
 * their argument, so a different parameter type throws InvalidCastException. Contains, IndexOf and
 * Remove use "as", so for such a value they return false or -1, or remove nothing.
 */
namespace TORMETO.SaasClient2
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data.Common;
    using System.Linq;

    /// <summary>
    /// <see cref="Saas2Parameter"/> のコレクションです。
    /// </summary>
    public class Saas2ParameterCollection : DbParameterCollection, IEnumerable<Saas2Parameter>
    {
        private readonly List<Saas2Parameter> m_Items = new List<Saas2Parameter>();

        public override int Count => this.m_Items.Count;

        public override object SyncRoot => ((ICollection)this.m_Items).SyncRoot;

        public override int Add(object value)
        {
            this.m_Items.Add((Saas2Parameter)value);
            // Returns the new item's index, which is the count before the add.
            return this.m_Items.Count - 1;
        }

        public override void AddRange(Array values)
        {
            foreach (var value in values) {
                this.Add(value);
            }
        }

        public override void Clear() => this.m_Items.Clear();

        public override bool Contains(object value) => this.m_Items.Contains(value as Saas2Parameter);

        public override bool Contains(string value) => this.IndexOf(value) != -1;

        public override void CopyTo(Array array, int index) => ((ICollection)this.m_Items).CopyTo(array, index);

        public override IEnumerator GetEnumerator() => this.m_Items.GetEnumerator();

        /// <summary>
        /// The typed enumerator lets LINQ run over the collection as Saas2Parameter without
        /// casting.
        /// </summary>
        IEnumerator<Saas2Parameter> IEnumerable<Saas2Parameter>.GetEnumerator() => this.m_Items.GetEnumerator();

        public override int IndexOf(object value) => this.m_Items.IndexOf(value as Saas2Parameter);

        public override int IndexOf(string parameterName) => this.m_Items.FindIndex(p => string.Equals(p.ParameterName, parameterName, StringComparison.OrdinalIgnoreCase));

        public override void Insert(int index, object value) => this.m_Items.Insert(index, (Saas2Parameter)value);

        public override void Remove(object value) => this.m_Items.Remove(value as Saas2Parameter);

        public override void RemoveAt(int index) => this.m_Items.RemoveAt(index);

        /// <summary>
        /// For an unknown name IndexOf gives -1, and RemoveAt(-1) throws
        /// ArgumentOutOfRangeException; the name-based get and set below do the same.
        /// </summary>
        public override void RemoveAt(string parameterName) => this.m_Items.RemoveAt(this.IndexOf(parameterName));

        protected override DbParameter GetParameter(int index) => this.m_Items[index];

        protected override DbParameter GetParameter(string parameterName) => this.m_Items[this.IndexOf(parameterName)];

        protected override void SetParameter(int index, DbParameter value) => this.m_Items[index] = (Saas2Parameter)value;

        protected override void SetParameter(string parameterName, DbParameter value) => this.m_Items[this.IndexOf(parameterName)] = (Saas2Parameter)value;
    }
}
