/*
 * Lets the design-time collection editor replace the contents of a FunctionCommandCollection,
 * creating only TormetoFunctionCommand items.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;

namespace TORMETO.Controls
{
    class FunctionCommandCollectionEditor : CollectionEditor
    {
        public FunctionCommandCollectionEditor(Type type)
            :
            base(type)
        {
        }

        protected override object SetItems(object editValue, object[] value)
        {
            if (editValue != null)
            {
                FunctionCommandCollection commands = editValue as FunctionCommandCollection;
                if (commands != null)
                {
                    // Clearing and refilling the same instance through AddRange subscribes each
                    // edited command and raises CommandAdded for it; the same collection instance
                    // is returned.
                    commands.Clear();

                    // AddRange takes a typed array, so the editor's object array is copied into
                    // one first.
                    TormetoFunctionCommand[] commandArray = new TormetoFunctionCommand[value.Length];
                    Array.Copy(value, commandArray, value.Length);

                    commands.AddRange(commandArray);
                }
            }

            return editValue;
        }

        /// <summary>
        /// Only TormetoFunctionCommand can be created from the editor.
        /// </summary>
        protected override Type[] CreateNewItemTypes()
        {
            List<Type> types = new List<Type>();
            types.Add(typeof(TormetoFunctionCommand));

            return types.ToArray();
        }

    }
}
