/*
 * Extension and helper methods that move values between entity objects and WinForms controls,
 * which they locate by naming convention, and that fill and check list, radio and check-box
 * controls from enum values or entity lists. SetEntityValue, GetEntityValue, IsValueChanged and
 * ValidateEntityValue walk a type's properties or its static Validate methods. For each one they
 * build a control name from a control-kind word, the optional prefix and the member name, then
 * look that name up anywhere under the parent through the private Find helper. String, DateTime,
 * int and enum members are handled, with a labeled control tried before a plain one. Members of
 * other types, and members with no matching control, are skipped. Rule results are never
 * inspected, so a failed check reaches the caller only as a thrown TormetoBEException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TORMETO.BaseFramework;
using System.Reflection;

namespace TORMETO.Controls
{
    /// <summary>
    /// All extension methods are defined here.
    /// </summary>
    [CLSCompliant(false)]
    public static class ControlExtensions
    {
        /// <summary>
        /// Moves input focus to a control. The type tests run in order and the first match returns,
        /// so a type listed earlier wins over any type it derives from. A null control does
        /// nothing.
        /// </summary>
        public static void FocusControl(Control control)
        {
            if (control == null)
            {
                return;
            }

            if (control is TormetoLabeledTextBox)
            {
                // Text controls get SelectAll before Focus, so the existing text is highlighted
                // and the first keystroke replaces it.
                TormetoLabeledTextBox ctrl = control as TormetoLabeledTextBox;
                ctrl.SelectAll();
                ctrl.Focus();
                return;
            }

            if (control is TormetoTextBox)
            {
                TormetoTextBox ctrl = control as TormetoTextBox;
                ctrl.SelectAll();
                ctrl.Focus();
                return;
            }

            if (control is TormetoLabeledDate)
            {
                TormetoLabeledDate ctrl = control as TormetoLabeledDate;
                ctrl.Select();
                ctrl.Focus();
                return;
            }

            if (control is TormetoDate)
            {
                TormetoDate ctrl = control as TormetoDate;
                ctrl.Select();
                ctrl.Focus();
                return;
            }

            if (control is TormetoLabeledNumericUpDown)
            {
                TormetoLabeledNumericUpDown ctrl = control as TormetoLabeledNumericUpDown;
                ctrl.Select();
                ctrl.Focus();
                return;
            }

            if (control is TormetoNumericUpDown)
            {
                TormetoNumericUpDown ctrl = control as TormetoNumericUpDown;
                ctrl.Select();
                ctrl.Focus();
                return;
            }

            if (control is TormetoPathSet)
            {
                // The path control highlights its path text in the same way before taking focus.
                TormetoPathSet ctrl = control as TormetoPathSet;
                ctrl.SelectAllPathText();
                ctrl.Focus();
                return;
            }

            // Every non-null control passes this test, so any type not handled above still gets a
            // plain Select and Focus.
            if (control is Control)
            {
                Control ctrl = control;
                ctrl.Select();
                ctrl.Focus();
                return;
            }
        }

        /// <summary>
        /// Asks an editing control to commit its pending input, mostly through its Complete method.
        /// A table validates the current cell and then the current row, and a range date calls
        /// CompleteCurrent. The first matching type returns. A null control, or any type not
        /// listed, is left untouched because there is no fallback branch.
        /// </summary>
        public static void FixControl(Control control)
        {
            if (control == null)
            {
                return;
            }

            if (control is TormetoLabeledTextBox)
            {
                TormetoLabeledTextBox ctrl = control as TormetoLabeledTextBox;
                ctrl.Complete();
                return;
            }

            if (control is TormetoTextBox)
            {
                TormetoTextBox ctrl = control as TormetoTextBox;
                ctrl.Complete();
                return;
            }

            if (control is TormetoLabeledDate)
            {
                TormetoLabeledDate ctrl = control as TormetoLabeledDate;
                ctrl.Complete();
                return;
            }

            if (control is TormetoDate)
            {
                TormetoDate ctrl = control as TormetoDate;
                ctrl.Complete();
                return;
            }

            if (control is TormetoLabeledNumericUpDown)
            {
                TormetoLabeledNumericUpDown ctrl = control as TormetoLabeledNumericUpDown;
                ctrl.Complete();
                return;
            }

            if (control is TormetoNumericUpDown)
            {
                TormetoNumericUpDown ctrl = control as TormetoNumericUpDown;
                ctrl.Complete();
                return;
            }

            if (control is TormetoLabeledTime)
            {
                TormetoLabeledTime ctrl = control as TormetoLabeledTime;
                ctrl.Complete();
                return;
            }

            if (control is TormetoTable)
            {
                TormetoTable ctrl = control as TormetoTable;
                ctrl.ValidateInputCellValue();
                ctrl.ValidateInputRow();
                return;
            }

            if (control is TormetoRangeDate)
            {
                TormetoRangeDate ctrl = control as TormetoRangeDate;
                ctrl.CompleteCurrent();
                return;
            }
        }

        /// <summary>
        /// Copies entity property values into matching controls under parent. The control name is
        /// the kind word, then the prefix, then the property name. For example, with prefix "Main"
        /// the string property Name goes to LabeledTextBoxMainName, or else to TextBoxMainName. A
        /// null prefix formats as nothing, giving LabeledTextBoxName. When entity is null, each
        /// found control is reset to a default: null text, DateTime.MinValue, 0 or the enum's zero
        /// value.
        /// </summary>
        public static void SetEntityValue<T>(this Control parent, T entity, string prefix = null)
        {
            // The property list comes from typeof(T), the static type, so a derived entity passed
            // as its base type has only the base type's properties copied.
            PropertyInfo[] properties = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetProperty);
            // Find searches this collection and every nested child, so controls placed inside
            // panels or group boxes are still found.
            Control.ControlCollection controls = parent.Controls;
            foreach (var propertyInfo in properties)
            {
                if (propertyInfo.PropertyType == typeof(string))
                {
                    string value = entity != null ? propertyInfo.GetValue(entity) as string : null;
                    // The labeled variant is tried first. When both controls exist, only the
                    // labeled one is set, because continue skips the plain lookup.
                    TormetoLabeledTextBox ctrl1 = controls.Find<TormetoLabeledTextBox>(string.Format("LabeledTextBox{0}{1}", prefix, propertyInfo.Name));
                    if (ctrl1 != null)
                    {
                        ctrl1.Text = value;
                        continue;
                    }
                    TormetoTextBox ctrl2 = controls.Find<TormetoTextBox>(string.Format("TextBox{0}{1}", prefix, propertyInfo.Name));
                    if (ctrl2 != null)
                    {
                        ctrl2.Text = value;
                        continue;
                    }
                }
                else if (propertyInfo.PropertyType == typeof(DateTime))
                {
                    DateTime value = entity != null ? (DateTime)propertyInfo.GetValue(entity) : DateTime.MinValue;
                    TormetoLabeledDate ctrl1 = controls.Find<TormetoLabeledDate>(string.Format("LabeledDate{0}{1}", prefix, propertyInfo.Name));
                    if (ctrl1 != null)
                    {
                        // A DateTime.MinValue date is shown as today unless the control allows
                        // empty, so a null entity or an unset date shows today's date in such a
                        // control.
                        DateTime dt =
                            value == DateTime.MinValue && !ctrl1.AllowEmpty
                            ? DateTime.Today
                            : value;
                        ctrl1.IntDate = (TORMETO.BaseFramework.IntDate)dt;
                        continue;
                    }
                    TormetoDate ctrl2 = controls.Find<TormetoDate>(string.Format("Date{0}{1}", prefix, propertyInfo.Name));
                    if (ctrl2 != null)
                    {
                        DateTime dt =
                            value == DateTime.MinValue && !ctrl2.AllowEmpty
                            ? DateTime.Today
                            : value;
                        ctrl2.IntDate = (TORMETO.BaseFramework.IntDate)dt;
                        continue;
                    }
                }
                else if (propertyInfo.PropertyType == typeof(int))
                {
                    int value = entity != null ? (int)propertyInfo.GetValue(entity) : 0;
                    TormetoLabeledNumericUpDown ctrl1 = controls.Find<TormetoLabeledNumericUpDown>(string.Format("LabeledNumericUpDown{0}{1}", prefix, propertyInfo.Name));
                    if (ctrl1 != null)
                    {
                        ctrl1.Value = value;
                        continue;
                    }
                    TormetoNumericUpDown ctrl2 = controls.Find<TormetoNumericUpDown>(string.Format("NumericUpDown{0}{1}", prefix, propertyInfo.Name));
                    if (ctrl2 != null)
                    {
                        ctrl2.Value = value;
                        continue;
                    }
                }
                else if (propertyInfo.PropertyType.BaseType != null && propertyInfo.PropertyType.BaseType == typeof(Enum))
                {
                    // A BaseType of System.Enum identifies enum properties, while nullable enums
                    // have a different base type and fall through untouched. With no entity,
                    // Activator.CreateInstance gives the enum's zero value.
                    object value = entity != null ? propertyInfo.GetValue(entity) : Activator.CreateInstance(propertyInfo.PropertyType);
                    var ctrl1 = controls.Find<TormetoMultiRadioButton>(string.Format("MultiRadioButton{0}{1}", prefix, propertyInfo.Name));
                    if (ctrl1 != null)
                    {
                        ctrl1.SelectedValue = value;
                        continue;
                    }
                    else
                    {
                        // Without a radio group, each enum member may have its own check box named
                        // after the member. For example, property Kind with members A and B uses
                        // CheckBoxKindA and CheckBoxKindB. Only the box for the current value ends
                        // up checked, and every other existing box is cleared.
                        var values = Enum.GetValues(propertyInfo.PropertyType);
                        foreach (var obj in values)
                        {
                            var ctrl2 = controls.Find<TormetoCheckBox>(string.Format("CheckBox{0}{1}{2}", prefix, propertyInfo.Name, obj));
                            if (ctrl2 != null)
                            {
                                // Equals on a boxed enum compares both type and value, so only the
                                // box whose member equals value is checked.
                                ctrl2.Checked = value.Equals(obj);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Does the reverse of SetEntityValue: it reads each matching control and writes its value
        /// into the entity property through reflection. It uses the same control names and the same
        /// labeled-then-plain order. A property with no matching control keeps its current value.
        /// </summary>
        public static void GetEntityValue<T>(this Control parent, T entity, string prefix = null)
        {
            PropertyInfo[] properties = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.SetProperty);
            Control.ControlCollection controls = parent.Controls;
            foreach (var propertyInfo in properties)
            {
                if (propertyInfo.PropertyType == typeof(string))
                {
                    TormetoLabeledTextBox ctrl1 = controls.Find<TormetoLabeledTextBox>(string.Format("LabeledTextBox{0}{1}", prefix, propertyInfo.Name));
                    if (ctrl1 != null)
                    {
                        propertyInfo.SetValue(entity, ctrl1.Text);
                        continue;
                    }
                    TormetoTextBox ctrl2 = controls.Find<TormetoTextBox>(string.Format("TextBox{0}{1}", prefix, propertyInfo.Name));
                    if (ctrl2 != null)
                    {
                        propertyInfo.SetValue(entity, ctrl2.Text);
                        continue;
                    }
                }
                else if (propertyInfo.PropertyType == typeof(DateTime))
                {
                    DateTime value = entity != null ? (DateTime)propertyInfo.GetValue(entity) : DateTime.MinValue;
                    TormetoLabeledDate ctrl1 = controls.Find<TormetoLabeledDate>(string.Format("LabeledDate{0}{1}", prefix, propertyInfo.Name));
                    if (ctrl1 != null)
                    {
                        // An empty date control is read back as DateTime.MinValue, the same marker
                        // SetEntityValue treats as having no date, so an empty date survives a
                        // set-then-get round trip.
                        DateTime dt = ctrl1.IntDate == TORMETO.BaseFramework.IntDate.Empty ? DateTime.MinValue : ctrl1.Date;
                        propertyInfo.SetValue(entity, dt);
                        continue;
                    }
                    TormetoDate ctrl2 = controls.Find<TormetoDate>(string.Format("Date{0}{1}", prefix, propertyInfo.Name));
                    if (ctrl2 != null)
                    {
                        DateTime dt = ctrl2.IntDate == TORMETO.BaseFramework.IntDate.Empty ? DateTime.MinValue : ctrl2.Date;
                        propertyInfo.SetValue(entity, dt);
                        continue;
                    }
                }
                else if (propertyInfo.PropertyType == typeof(int))
                {
                    TormetoLabeledNumericUpDown ctrl1 = controls.Find<TormetoLabeledNumericUpDown>(string.Format("LabeledNumericUpDown{0}{1}", prefix, propertyInfo.Name));
                    if (ctrl1 != null)
                    {
                        propertyInfo.SetValue(entity, (int)ctrl1.Value);
                        continue;
                    }
                    // This lookup matches any NumericUpDown, not only TormetoNumericUpDown.
                    NumericUpDown ctrl2 = controls.Find<NumericUpDown>(string.Format("NumericUpDown{0}{1}", prefix, propertyInfo.Name));
                    if (ctrl2 != null)
                    {
                        // NumericUpDown.Value is a decimal, so the int cast truncates any fraction
                        // toward zero; for example 3.7 becomes 3.
                        propertyInfo.SetValue(entity, (int)ctrl2.Value);
                        continue;
                    }
                }
                else if (propertyInfo.PropertyType.BaseType != null && propertyInfo.PropertyType.BaseType == typeof(Enum))
                {
                    object value = entity != null ? propertyInfo.GetValue(entity) : Activator.CreateInstance(propertyInfo.PropertyType);
                    TormetoMultiRadioButton ctrl1 = controls.Find<TormetoMultiRadioButton>(string.Format("MultiRadioButton{0}{1}", prefix, propertyInfo.Name));
                    if (ctrl1 != null)
                    {
                        // SelectedValue is written as it is, so it must be a value of the
                        // property's enum type for SetValue to accept it.
                        propertyInfo.SetValue(entity, ctrl1.SelectedValue);
                        continue;
                    }
                    else
                    {
                        // Enum.GetValues returns members in ascending order of their binary
                        // values, so the fallback set on the first pass is the member with the
                        // smallest such value.
                        var values = Enum.GetValues(propertyInfo.PropertyType);
                        object defvalue = null;
                        bool isChecked = false;
                        foreach (var obj in values)
                        {
                            if (defvalue == null)
                            {
                                defvalue = obj;
                            }
                            // Boxes are visited in enum order; a checked box writes its member, and
                            // an unchecked box writes the fallback only while no checked box has
                            // been seen. For example, if A is the fallback and B and C have boxes
                            // with only B checked, the result is B.
                            TormetoCheckBox ctrl2 = controls.Find<TormetoCheckBox>(string.Format("CheckBox{0}{1}{2}", prefix, propertyInfo.Name, obj));
                            if (ctrl2 != null)
                            {
                                if (ctrl2.Checked)
                                {
                                    propertyInfo.SetValue(entity, obj);
                                    isChecked = true;
                                }
                                else if (!isChecked)
                                {
                                    propertyInfo.SetValue(entity, defvalue);
                                }
                            }
                        }
                        // When no member has a box, SetValue is never reached and the property
                        // keeps its current value.
                        continue;
                    }
                }
            }
        }

        /// <summary>
        /// Reports whether any matching control now differs from the entity's current values, using
        /// the same names and lookup order as SetEntityValue. A null entity is compared against the
        /// defaults: null text, DateTime.MinValue, 0 or the enum's zero value. It returns true at
        /// the first difference, and false when every matching control agrees or no control is
        /// found.
        /// </summary>
        public static bool IsValueChanged<T>(this Control parent, T entity, string prefix = null)
        {
            PropertyInfo[] properties = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetProperty);
            Control.ControlCollection controls = parent.Controls;
            foreach (var propertyInfo in properties)
            {
                if (propertyInfo.PropertyType == typeof(string))
                {
                    string value = entity != null ? propertyInfo.GetValue(entity) as string : null;
                    TormetoLabeledTextBox ctrl1 = controls.Find<TormetoLabeledTextBox>(string.Format("LabeledTextBox{0}{1}", prefix, propertyInfo.Name));
                    if (ctrl1 != null)
                    {
                        // A null value compares as an empty string, since a text box reads back
                        // an empty string after being given null.
                        if (ctrl1.Text != (value ?? string.Empty))
                        {
                            return true;
                        }
                        continue;
                    }
                    TormetoTextBox ctrl2 = controls.Find<TormetoTextBox>(string.Format("TextBox{0}{1}", prefix, propertyInfo.Name));
                    if (ctrl2 != null && ctrl2.Text != (value ?? string.Empty))
                    {
                        return true;
                    }
                }
                else if (propertyInfo.PropertyType == typeof(DateTime))
                {
                    DateTime value = entity != null ? (DateTime)propertyInfo.GetValue(entity) : DateTime.MinValue;
                    TormetoLabeledDate ctrl1 = controls.Find<TormetoLabeledDate>(string.Format("LabeledDate{0}{1}", prefix, propertyInfo.Name));
                    if (ctrl1 != null)
                    {
                        // An empty control counts as DateTime.MinValue, matching how
                        // GetEntityValue reads it, so an empty control and a MinValue property
                        // compare equal.
                        DateTime dt = ctrl1.IntDate == TORMETO.BaseFramework.IntDate.Empty ? DateTime.MinValue : ctrl1.Date;
                        if (dt != value)
                        {
                            return true;
                        }
                        continue;
                    }
                    TormetoDate ctrl2 = controls.Find<TormetoDate>(string.Format("Date{0}{1}", prefix, propertyInfo.Name));
                    if (ctrl2 != null)
                    {
                        DateTime dt = ctrl2.IntDate == TORMETO.BaseFramework.IntDate.Empty ? DateTime.MinValue : ctrl2.Date;
                        if (dt != value)
                        {
                            return true;
                        }
                        continue;
                    }
                }
                else if (propertyInfo.PropertyType == typeof(int))
                {
                    // A null entity is compared with 0, the same default SetEntityValue writes
                    // into the control for it.
                    int value = entity != null ? (int)propertyInfo.GetValue(entity) : 0;
                    TormetoLabeledNumericUpDown ctrl1 = controls.Find<TormetoLabeledNumericUpDown>(string.Format("LabeledNumericUpDown{0}{1}", prefix, propertyInfo.Name));
                    if (ctrl1 != null)
                    {
                        if (ctrl1.Value != value)
                        {
                            return true;
                        }
                        continue;
                    }
                    TormetoNumericUpDown ctrl2 = controls.Find<TormetoNumericUpDown>(string.Format("NumericUpDown{0}{1}", prefix, propertyInfo.Name));
                    if (ctrl2 != null && ctrl2.Value != value)
                    {
                        return true;
                    }
                }
                else if (propertyInfo.PropertyType.BaseType != null && propertyInfo.PropertyType.BaseType == typeof(Enum))
                {
                    object value = entity != null ? propertyInfo.GetValue(entity) : Activator.CreateInstance(propertyInfo.PropertyType);
                    TormetoMultiRadioButton ctrl1 = controls.Find<TormetoMultiRadioButton>(string.Format("MultiRadioButton{0}{1}", prefix, propertyInfo.Name));
                    if (ctrl1 != null)
                    {
                        // value is a boxed enum, and Enum.Equals checks type as well as value. A
                        // SelectedValue of another type, such as a plain int with the same number,
                        // therefore counts as a change.
                        if (!value.Equals(ctrl1.SelectedValue))
                        {
                            return true;
                        }
                        continue;
                    }
                    else
                    {
                        var values = Enum.GetValues(propertyInfo.PropertyType);
                        foreach (var obj in values)
                        {
                            var ctrl2 = controls.Find<TormetoCheckBox>(string.Format("CheckBox{0}{1}{2}", prefix, propertyInfo.Name, obj));
                            if (ctrl2 != null)
                            {
                                // A box disagrees when it is checked for a member other than
                                // value, or unchecked for value's own member. For example, with
                                // value B, either a checked A box or an unchecked B box reports a
                                // change.
                                if (ctrl2.Checked == !value.Equals(obj))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 指定ページのエンティティクラスの指定プロパティ名に対応したValidationメソッドを実行します。
        /// </summary>
        public static void ValidateEntityValue<T>(this Control parent, string prefix = null)
        {
            // Rule methods are found by shape: public static, a name starting with Validate, a
            // bool return, and parameters of a value, a bool and an object. Each rule is invoked
            // with the control's current value, true and the control itself. Its bool result is
            // discarded.
            MethodInfo[] methods = typeof(T).GetMethods(BindingFlags.Public | BindingFlags.Static);
            Control.ControlCollection controls = parent.Controls;
            foreach (var methodInfo in methods)
            {
                if (methodInfo.Name.StartsWith("Validate") && methodInfo.ReturnType == typeof(bool))
                {
                    ParameterInfo[] parameters = methodInfo.GetParameters();
                    // The first parameter's type decides which controls are searched. It must be
                    // string, DateTime, int or an enum; otherwise the rule is matched but never
                    // run.
                    if (parameters.Length == 3 && parameters[1].ParameterType == typeof(bool) && parameters[2].ParameterType == typeof(object))
                    {
                        ParameterInfo parameter = parameters[0];
                        // The property name is the method name with "Validate" removed. For
                        // example, ValidateName with prefix "Main" checks LabeledTextBoxMainName,
                        // or else TextBoxMainName.
                        string propertyName = methodInfo.Name.Replace("Validate", string.Empty);
                        try
                        {
                            if (parameter.ParameterType == typeof(string))
                            {
                                // As elsewhere, the labeled control is tried first and the plain
                                // one only when it is missing, so at most one control is checked
                                // per rule for string, date and int values.
                                TormetoLabeledTextBox ctrl1 = controls.Find<TormetoLabeledTextBox>(string.Format("LabeledTextBox{0}{1}", prefix, propertyName));
                                if (ctrl1 != null)
                                {
                                    methodInfo.Invoke(null, new object[] { ctrl1.Text, true, ctrl1 });
                                    continue;
                                }
                                TormetoTextBox ctrl2 = controls.Find<TormetoTextBox>(string.Format("TextBox{0}{1}", prefix, propertyName));
                                if (ctrl2 != null)
                                {
                                    methodInfo.Invoke(null, new object[] { ctrl2.Text, true, ctrl2 });
                                }
                                continue;
                            }
                            else if (parameter.ParameterType == typeof(DateTime))
                            {
                                TormetoLabeledDate ctrl1 = controls.Find<TormetoLabeledDate>(string.Format("LabeledDate{0}{1}", prefix, propertyName));
                                if (ctrl1 != null)
                                {
                                    // An empty date control is passed as DateTime.MinValue, the
                                    // same empty marker GetEntityValue stores, instead of reading
                                    // Date from it.
                                    if (ctrl1.IntDate == TORMETO.BaseFramework.IntDate.Empty)
                                    {
                                        methodInfo.Invoke(null, new object[] { DateTime.MinValue, true, ctrl1 });
                                    }
                                    else
                                    {
                                        methodInfo.Invoke(null, new object[] { ctrl1.Date, true, ctrl1 });
                                    }
                                    continue;
                                }
                                TormetoDate ctrl2 = controls.Find<TormetoDate>(string.Format("Date{0}{1}", prefix, propertyName));
                                if (ctrl2 != null)
                                {
                                    if (ctrl2.IntDate == TORMETO.BaseFramework.IntDate.Empty)
                                    {
                                        methodInfo.Invoke(null, new object[] { DateTime.MinValue, true, ctrl2 });
                                    }
                                    else
                                    {
                                        methodInfo.Invoke(null, new object[] { ctrl2.Date, true, ctrl2 });
                                    }
                                }
                                continue;
                            }
                            else if (parameter.ParameterType == typeof(int))
                            {
                                TormetoLabeledNumericUpDown ctrl1 = controls.Find<TormetoLabeledNumericUpDown>(string.Format("LabeledNumericUpDown{0}{1}", prefix, propertyName));
                                if (ctrl1 != null)
                                {
                                    // Invoke does not convert between numeric types by itself, so
                                    // the control value is cast to int, the parameter's type,
                                    // before the call.
                                    methodInfo.Invoke(null, new object[] { (int)ctrl1.Value, true, ctrl1 });
                                    continue;
                                }
                                // This lookup uses the "NumericUpDown" prefix, as the other
                                // methods do.
                                TormetoNumericUpDown ctrl2 = controls.Find<TormetoNumericUpDown>(string.Format("NumericUpDown{0}{1}", prefix, propertyName));
                                if (ctrl2 != null)
                                {
                                    methodInfo.Invoke(null, new object[] { (int)ctrl2.Value, true, ctrl2 });
                                }
                                continue;
                            }
                            else if (parameter.ParameterType.BaseType != null && parameter.ParameterType.BaseType == typeof(Enum))
                            {
                                var ctrl1 = controls.Find<TormetoMultiRadioButton>(string.Format("MultiRadioButton{0}{1}", prefix, propertyName));
                                if (ctrl1 != null)
                                {
                                    // With a radio group, the rule is called once with
                                    // SelectedValue as it is.
                                    methodInfo.Invoke(null, new object[] { ctrl1.SelectedValue, true, ctrl1 });
                                    continue;
                                }
                                else
                                {
                                    // The checkbox fallback and ordering here follow
                                    // GetEntityValue, so each box's rule receives the value for
                                    // that box's checked state.
                                    var values = Enum.GetValues(parameter.ParameterType);
                                    object defvalue = null;
                                    foreach (var obj in values)
                                    {
                                        if (defvalue == null)
                                        {
                                            defvalue = obj;
                                        }
                                        // Without a radio group, the rule runs once for each
                                        // member that has a box, rather than once per property,
                                        // each time with that box as the control.
                                        var ctrl2 = controls.Find<TormetoCheckBox>(string.Format("CheckBox{0}{1}{2}", prefix, propertyName, obj));
                                        if (ctrl2 != null)
                                        {
                                            if (ctrl2.Checked)
                                            {
                                                methodInfo.Invoke(null, new object[] { obj, true, ctrl2 });
                                            }
                                            else
                                            {
                                                methodInfo.Invoke(null, new object[] { defvalue, true, ctrl2 });
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch (TargetInvocationException ex)
                        {
                            // A business exception thrown by a rule is rethrown unwrapped so
                            // callers can catch TormetoBEException directly; anything else keeps
                            // the reflection wrapper.
                            if (ex.InnerException is TormetoBEException)
                            {
                                throw ex.InnerException;
                            }
                            // Any other exception thrown inside a rule is rethrown still wrapped,
                            // with its stack intact. Errors raised by Invoke itself, such as an
                            // argument type mismatch, are not TargetInvocationException and pass
                            // through this catch untouched.
                            throw;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Searches the collection and all nested children for controls with the given name and
        /// returns the first one as T. It returns null when there is none, or when the first match
        /// is not a T; a later match of the right type is not considered.
        /// </summary>
        private static T Find<T>(this Control.ControlCollection controls, string name)
            where T : Control
        {
            return controls.Find(name, true).FirstOrDefault() as T;
        }

        /// <summary>
        /// The shortest overload keeps every member of T and takes display names from
        /// Tool.GetEnumFieldText. Every overload ends in the four-argument version.
        /// </summary>
        public static void InitializeEnumValues<T>(this ListControl ctrl)
        {
            InitializeEnumValues<T>(
                // フィルタ
                ctrl,
                value => true,
                // 名称取得
                value => Tool.GetEnumFieldText(typeof(T), value));
        }

        /// <typeparam name="T">enum</typeparam>
        /// <param name="predicate">enumの値がリストに表示される条件</param>
        public static void InitializeEnumValues<T>(this ListControl ctrl, Func<T, bool> predicate)
        {
            InitializeEnumValues<T>(
                // フィルタ
                ctrl,
                predicate,
                // 名称取得
                value => Tool.GetEnumFieldText(typeof(T), value));
        }

        /// <typeparam name="T">enum</typeparam>
        /// <param name="getText">enumの値から名称を取得する方法</param>
        public static void InitializeEnumValues<T>(this ListControl ctrl, Func<T, string> getText)
        {
            InitializeEnumValues<T>(
                // フィルタ
                ctrl,
                value => true,
                // 名称取得
                getText);
        }

        /// <typeparam name="T">enum</typeparam>
        /// <param name="predicate">enumの値がリストに表示される条件</param>
        /// <param name="getText">enumの値から名称を取得する方法</param>
        public static void InitializeEnumValues<T>(this ListControl ctrl, Func<T, bool> predicate, Func<T, string> getText)
        {
            // Builds the list from every member of T that passes predicate, keyed by display text;
            // ToDictionary throws ArgumentException if two members give the same text. The result
            // becomes a list of KeyValuePair items, so DisplayMember Key shows the text and
            // ValueMember Value makes SelectedValue the enum member. Setting SelectedIndex to 0
            // then selects the first entry.
            var ret = Enum.GetValues(typeof(T)).Cast<T>().Where(predicate).ToDictionary(value => getText(value)).ToList();
            ctrl.DisplayMember = "Key";
            ctrl.ValueMember = "Value";
            ctrl.DataSource = ret;
            ctrl.SelectedIndex = 0;
        }

        public static void InitializeEntities<T>(this ListControl ctrl, List<T> entities, Func<T, string> getText)
        {
            // The entity itself is used as the value, so SelectedValue returns the selected entity
            // object.
            InitializeEntities<T>(ctrl, entities, getText, entity => entity);
        }

        public static void InitializeEntities<T>(this ListControl ctrl, List<T> entities, Func<T, string> getText, Func<T, object> getValue)
        {
            // Entries are keyed by display text, so two entities with the same text make Add throw
            // ArgumentException before the control is touched.
            Dictionary<string, object> dic = new Dictionary<string, object>();
            foreach (var entity in entities)
            {
                dic.Add(getText(entity), getValue(entity));
            }
            ctrl.DisplayMember = "Key";
            ctrl.ValueMember = "Value";
            ctrl.DataSource = dic.ToList();
            // The first entry is selected only when there is one; an empty list has no index 0.
            if (0 < dic.Count)
            {
                ctrl.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Passes allowEmpty as false, so an empty selection is reported as an error.
        /// </summary>
        public static void Validate<T>(this ListControl ctrl, string caption, Func<T, bool, object, bool> validate)
            where T : IConvertible
        {
            Validate<T>(ctrl, caption, false, validate);
        }

        public static void Validate<T>(this ListControl ctrl, string caption, bool allowEmpty, Func<T, bool, object, bool> validate)
            where T : IConvertible
        {
            // Visible=falseなら処理しない（初回のSelectedValue_changedが動作しないため）。
            if (!ctrl.Visible)
            {
                return;
            }
            // SelectedValue==nullなら入力してくださいエラー。
            if (ctrl.SelectedValue == null)
            {
                // With allowEmpty set, a missing selection is accepted and the rule is not called.
                // Otherwise a TormetoBEException carries the caption, a message built from it and
                // the control.
                if (allowEmpty)
                {
                    return;
                }
                throw new TormetoBEException(caption, string.Format("{0}を指定してください。", caption), ctrl);
            }
            // The cast is an unboxing or reference conversion, so SelectedValue must already be a
            // T. The rule's bool result is ignored, leaving rules to report failure by throwing.
            validate((T)ctrl.SelectedValue, true, ctrl);
        }

        /// <summary>
        /// These overloads behave the same as the ListControl ones, for any control that exposes
        /// the ITormetoListControl members.
        /// </summary>
        public static void InitializeEnumValues<T>(this ITormetoListControl ctrl)
        {
            InitializeEnumValues<T>(
                ctrl,
                value => true,
                value => Tool.GetEnumFieldText(typeof(T), value));
        }

        public static void InitializeEnumValues<T>(this ITormetoListControl ctrl, Func<T, bool> predicate)
        {
            InitializeEnumValues<T>(
                ctrl,
                predicate,
                value => Tool.GetEnumFieldText(typeof(T), value));
        }

        public static void InitializeEnumValues<T>(this ITormetoListControl ctrl, Func<T, string> getText)
        {
            InitializeEnumValues<T>(
                ctrl,
                value => true,
                getText);
        }

        public static void InitializeEnumValues<T>(this ITormetoListControl ctrl, Func<T, bool> predicate, Func<T, string> getText)
        {
            // Built the same way as the ListControl version: duplicate display texts make
            // ToDictionary throw, and the first entry is selected.
            var ret = Enum.GetValues(typeof(T)).Cast<T>().Where(predicate).ToDictionary(value => getText(value)).ToList();
            ctrl.DisplayMember = "Key";
            ctrl.ValueMember = "Value";
            ctrl.DataSource = ret;
            ctrl.SelectedIndex = 0;
        }

        public static void InitializeEntities<T>(this ITormetoListControl ctrl, List<T> entities, Func<T, string> getText)
        {
            InitializeEntities<T>(ctrl, entities, getText, entity => entity);
        }

        public static void InitializeEntities<T>(this ITormetoListControl ctrl, List<T> entities, Func<T, string> getText, Func<T, object> getValue)
        {
            // Same as the ListControl version: duplicate texts throw on Add, and an empty list
            // leaves SelectedIndex unset.
            Dictionary<string, object> dic = new Dictionary<string, object>();
            foreach (var entity in entities)
            {
                dic.Add(getText(entity), getValue(entity));
            }
            ctrl.DisplayMember = "Key";
            ctrl.ValueMember = "Value";
            ctrl.DataSource = dic.ToList();
            if (0 < dic.Count)
            {
                ctrl.SelectedIndex = 0;
            }
        }

        public static void Validate<T>(this ITormetoListControl ctrl, string caption, Func<T, bool, object, bool> validate)
            where T : IConvertible
        {
            Validate<T>(ctrl, caption, false, validate);
        }

        public static void Validate<T>(this ITormetoListControl ctrl, string caption, bool allowEmpty, Func<T, bool, object, bool> validate)
            where T : IConvertible
        {
            // Hidden controls are skipped, and a null selection is an error unless allowEmpty is
            // set, as in the ListControl version.
            if (!ctrl.Visible)
            {
                return;
            }
            if (ctrl.SelectedValue == null)
            {
                if (allowEmpty)
                {
                    return;
                }
                throw new TormetoBEException(caption, string.Format("{0}を指定してください。", caption), ctrl);
            }
            validate((T)ctrl.SelectedValue, true, ctrl);
        }

        /// <summary>
        /// Fills a multi check box with one item per nonzero member of flag enum T. Values are read
        /// through IConvertible.ToInt32, so they must fit in an int.
        /// </summary>
        public static void InitializeFlagValues<T>(this TormetoMultiCheckBox ctrl)
            where T : IConvertible
        {
            InitializeFlagValues<T>(ctrl, value => Tool.GetEnumFieldText(typeof(T), value));
        }

        public static void InitializeFlagValues<T>(this TormetoMultiCheckBox ctrl, Func<T, string> getText)
            where T : IConvertible
        {
            ctrl.ItemList.Clear();
            foreach (T value in Enum.GetValues(typeof(T)))
            {
                // A zero member such as None is left out, because it has no bit of its own and
                // would look the same as having nothing selected.
                if (value.ToInt32(null) != 0)
                {
                    ctrl.ItemList.Add(new TormetoMultiCheckBox.Item(value, getText(value)));
                }
            }
        }

        public static void SetFlagValues<T>(this TormetoMultiCheckBox ctrl, T value)
            where T : IConvertible
        {
            int flags = value.ToInt32(null);
            // SelectedValues is set to null before any item is selected, and a zero value stops
            // there.
            ctrl.SelectedValues = null;
            if (flags == 0)
            {
                return;
            }
            for (int index = 0; index < ctrl.ItemList.Count; index++)
            {
                int itemFlag = ((T)ctrl.ItemList[index].Tag).ToInt32(null);
                // An item is selected when it shares any bit with flags. For example, flags 5 with
                // items 1, 2 and 4 selects 1 and 4, and an item of 3 would also be selected
                // because bit 1 overlaps.
                if ((flags & itemFlag) != 0)
                {
                    ctrl.SetSelected(index, true);
                }
            }
        }

        public static T GetFlagValues<T>(this TormetoMultiCheckBox ctrl)
            where T : IConvertible
        {
            int flags = 0;
            // Selected members are ORed together; for example, selecting 1 and 4 gives 5, and an
            // empty selection gives 0.
            foreach (T value in ctrl.SelectedValues)
            {
                flags |= value.ToInt32(null);
            }
            // The int is boxed and then unboxed to T, which the runtime allows only when T is int
            // or an enum whose underlying type is int.
            return (T)(object)flags;
        }

        public static void Validate<T>(this TormetoMultiCheckBox ctrl, string caption, Func<T, bool, object, bool> validate)
            where T : IConvertible
        {
            Validate<T>(ctrl, caption, false, validate);
        }

        public static void Validate<T>(this TormetoMultiCheckBox ctrl, string caption, bool allowEmpty, Func<T, bool, object, bool> validate)
            where T : IConvertible
        {
            if (!ctrl.Visible)
            {
                return;
            }
            T value = GetFlagValues<T>(ctrl);
            // A combined value of zero means no item is selected, which counts as empty.
            if (value.ToInt32(null) == 0)
            {
                if (allowEmpty)
                {
                    return;
                }
                throw new TormetoBEException(caption, string.Format("{0}を指定してください。", caption), ctrl);
            }
            validate(value, true, ctrl);
        }

        /// <summary>
        /// Fills a radio group with every member of T, named through Tool.GetEnumFieldText.
        /// </summary>
        public static void InitializeEnumValues<T>(this TormetoMultiRadioButton ctrl)
            where T : IConvertible
        {
            InitializeEnumValues<T>(ctrl, value => true);
        }

        public static void InitializeEnumValues<T>(this TormetoMultiRadioButton ctrl, Func<T, bool> predicate)
            where T : IConvertible
        {
            InitializeEnumValues<T>(ctrl, predicate, value => Tool.GetEnumFieldText(typeof(T), value));
        }

        public static void InitializeEnumValues<T>(this TormetoMultiRadioButton ctrl, Func<T, string> getText)
            where T : IConvertible
        {
            InitializeEnumValues<T>(ctrl, value => true, getText);
        }

        public static void InitializeEnumValues<T>(this TormetoMultiRadioButton ctrl, Func<T, bool> predicate, Func<T, string> getText)
            where T : IConvertible
        {
            // Unlike InitializeFlagValues, zero-valued members are kept, so a member such as None
            // can be chosen. Items follow Enum.GetValues order.
            ctrl.ItemList.Clear();
            foreach (T value in Enum.GetValues(typeof(T)))
            {
                if (predicate(value))
                {
                    ctrl.ItemList.Add(new TormetoMultiRadioButton.Item(value, getText(value)));
                }
            }
            // The group starts with its first item chosen.
            ctrl.SelectedIndex = 0;
        }

        /// <summary>
        /// The radio group has only this allowEmpty overload; its checks match the list-control
        /// Validate.
        /// </summary>
        public static void Validate<T>(this TormetoMultiRadioButton ctrl, string caption, bool allowEmpty, Func<T, bool, object, bool> validate)
            where T : IConvertible
        {
            if (!ctrl.Visible)
            {
                return;
            }
            if (ctrl.SelectedValue == null)
            {
                if (allowEmpty)
                {
                    return;
                }
                throw new TormetoBEException(caption, string.Format("{0}を指定してください。", caption), ctrl);
            }
            validate((T)ctrl.SelectedValue, true, ctrl);
        }
    }
}
