// Stand-in for the Android views (layouts and bindings): renders a view model's screen as text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Input;
using MvvmCross.ViewModels;

namespace Reactor.AndroidHost
{
    /// <summary>
    /// Writes a screen as its type and title, its public readable properties (objects with their
    /// scalar properties, lists with their items, each one level further down), and its commands.
    /// </summary>
    public static class ScreenPrinter
    {
        /// <summary>
        /// The screen of a view model as text.
        /// </summary>
        public static string Describe(object viewModel)
        {
            var text = new StringBuilder();
            text.AppendLine("== " + viewModel.GetType().Name + ": " + Read(viewModel, viewModel.GetType().GetProperty("PageTitle")) + " ==");
            foreach (var property in ShownProperties(viewModel.GetType()).Where(p => !IsCommand(p.PropertyType) && p.Name != "PageTitle"))
            {
                object value = Read(viewModel, property);
                if (IsScalar(property.PropertyType) || value == null || value is string)
                {
                    text.AppendLine("  " + property.Name + " = " + Format(value));
                }
                else if (value is IEnumerable items)
                {
                    var list = items.Cast<object>().ToList();
                    text.AppendLine("  " + property.Name + ": " + list.Count + " items");
                    for (int i = 0; i < list.Count; i++)
                    {
                        text.AppendLine("    [" + i + "] " + Scalars(list[i]));
                        Nested(text, list[i], "        ");
                    }

                    var itemCommands = list.Where(item => item != null).SelectMany(item => Commands(item.GetType())).Distinct().ToList();
                    if (itemCommands.Count > 0)
                    {
                        text.AppendLine("    item commands: " + string.Join(", ", itemCommands));
                    }
                }
                else
                {
                    text.AppendLine("  " + property.Name + " = " + Scalars(value));
                    Nested(text, value, "    ");
                }
            }

            text.Append("  commands: " + string.Join(", ", Commands(viewModel.GetType())));
            return text.ToString();
        }

        /// <summary>
        /// Public readable instance properties, leaving out the MvvmCross base class plumbing.
        /// </summary>
        public static IEnumerable<PropertyInfo> ShownProperties(Type type)
        {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.GetIndexParameters().Length == 0 && p.DeclaringType.Assembly != typeof(MvxViewModel).Assembly);
        }

        /// <summary>
        /// Strings, numbers, booleans, enums, dates and their nullable forms.
        /// </summary>
        public static bool IsScalar(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
                || type == typeof(DateTime) || type == typeof(DateTimeOffset) || type == typeof(TimeSpan) || type == typeof(Guid);
        }

        /// <summary>
        /// Whether a property of this type is a command.
        /// </summary>
        public static bool IsCommand(Type type)
        {
            return typeof(ICommand).IsAssignableFrom(type);
        }

        private static IEnumerable<string> Commands(Type type)
        {
            return ShownProperties(type).Where(p => IsCommand(p.PropertyType)).Select(p => p.Name);
        }

        private static string Scalars(object item)
        {
            if (item == null || IsScalar(item.GetType()))
            {
                return item?.ToString() ?? string.Empty;
            }

            var values = ShownProperties(item.GetType())
                .Where(p => IsScalar(p.PropertyType))
                .Select(p => p.Name + "=" + Format(Read(item, p)));
            return item.GetType().Name + " { " + string.Join(", ", values) + " }";
        }

        /// <summary>
        /// The lists and objects of an item (such as a tab's rows or a tank's readings), one line
        /// each; objects of the base library (such as a Type) are left out.
        /// </summary>
        private static void Nested(StringBuilder text, object item, string indent)
        {
            if (item == null || IsScalar(item.GetType()))
            {
                return;
            }

            foreach (var property in ShownProperties(item.GetType()).Where(p => !IsScalar(p.PropertyType) && !IsCommand(p.PropertyType)))
            {
                object value = Read(item, property);
                if (value is IEnumerable items && !(value is string))
                {
                    var list = items.Cast<object>().ToList();
                    text.AppendLine(indent + property.Name + ": " + list.Count + " items");
                    for (int i = 0; i < list.Count; i++)
                    {
                        text.AppendLine(indent + "  [" + i + "] " + Scalars(list[i]));
                    }
                }
                else if (value != null && value.GetType().Assembly != typeof(object).Assembly)
                {
                    text.AppendLine(indent + property.Name + " = " + Scalars(value));
                }
            }
        }

        private static string Format(object value)
        {
            // Long texts (such as the terms of use HTML) are cut, and line breaks shown as \n.
            string text = (value?.ToString() ?? string.Empty).Replace("\r", string.Empty).Replace("\n", "\\n");
            return text.Length <= 160 ? text : text.Substring(0, 160) + "... (" + text.Length + " chars)";
        }

        private static object Read(object target, PropertyInfo property)
        {
            if (property == null)
            {
                return null;
            }

            try
            {
                return property.GetValue(target);
            }
            catch (TargetInvocationException ex)
            {
                return "<" + ex.InnerException?.GetType().Name + ": " + ex.InnerException?.Message + ">";
            }
        }
    }
}
