/*
 * Turns an entity into display text for messages, preferring the IMasterCode, IMasterName and
 * IEntityId interfaces and falling back to a public instance property of the same name through
 * GetProperty.
 */
using System.Reflection;

namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// メッセージに使うエンティティのコード・名称・ID を取り出します。
    /// </summary>
    internal static class EntityText
    {
        /// <summary>コードを取り出します。文字列ならそのまま返します。</summary>
        internal static string GetCode(object entity)
        {
            IMasterCode master = entity as IMasterCode;
            return master != null ? master.Code : GetProperty(entity, "Code");
        }

        /// <summary>名称を取り出します。文字列ならそのまま返します。</summary>
        internal static string GetName(object entity)
        {
            IMasterName master = entity as IMasterName;
            return master != null ? master.Name : GetProperty(entity, "Name");
        }

        /// <summary>ID を取り出します。文字列や数値ならそのまま返します。</summary>
        internal static string GetId(object entity)
        {
            IEntityId id = entity as IEntityId;
            return id != null ? id.Id.ToString() : GetProperty(entity, "Id");
        }

        /// <summary>「コード 名称」の形の表示を作ります。</summary>
        internal static string GetCodeAndName(object entity)
        {
            string code = GetCode(entity);
            string name = GetName(entity);
            // Equal values are shown once, so a plain string entity gives A01 rather than A01 A01;
            // Trim drops the space when one side is empty, so code A01 with no name gives A01.
            return code == name ? code : (code + " " + name).Trim();
        }

        private static string GetProperty(object entity, string name)
        {
            if (entity == null)
            {
                return string.Empty;
            }
            // Strings and primitives stand for their own value, so GetId(5) returns "5" whatever
            // property name is asked for.
            if (entity is string || entity.GetType().IsPrimitive)
            {
                return entity.ToString();
            }
            PropertyInfo property = entity.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            object value = property != null ? property.GetValue(entity, null) : null;
            // A missing property or a null value gives an empty string rather than null.
            return value == null ? string.Empty : value.ToString();
        }
    }
}
