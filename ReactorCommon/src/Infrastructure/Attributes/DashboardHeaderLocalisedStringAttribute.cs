/*
 * Holds dashboard header text read from resources, with its {0} placeholder replaced by a line
 * break.
 */
using System;

namespace Reactor.Common.Infrastructure.Attributes
{
    public class DashboardHeaderLocalisedStringAttribute : Attribute
    {
        public string Text { get; set; }

        public DashboardHeaderLocalisedStringAttribute(string text)
        {
            Text = string.Format(LocalizationBinder.GetText(text), "\n");
        }
    }
}
