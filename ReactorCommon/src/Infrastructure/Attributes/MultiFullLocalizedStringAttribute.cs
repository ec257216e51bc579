/*
 * Holds text for a value and, unlike LocalizedString, uses it literally unless fromResources is
 * true.
 */
using System;

namespace Reactor.Common.Infrastructure.Attributes
{
    public class MultiFullLocalizedStringAttribute : Attribute
    {
        public string Text { get; set; }

        public MultiFullLocalizedStringAttribute(string text, bool fromResources = false)
        {
            Text = fromResources ? LocalizationBinder.GetText(text) : text;
        }
    }
}
