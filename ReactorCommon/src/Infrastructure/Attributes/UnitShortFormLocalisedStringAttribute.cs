/*
 * Holds a unit's short-form label, always looked up as a resource key.
 */
using System;

namespace Reactor.Common.Infrastructure.Attributes
{
    public class UnitShortFormLocalisedStringAttribute : Attribute
    {
        public string Text { get; set; }

        public UnitShortFormLocalisedStringAttribute(string text)
        {
            Text = LocalizationBinder.GetText(text);
        }
    }
}
