using System;

namespace Reactor.Common.Infrastructure.Attributes
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class LocalizedString : Attribute
    {
        public string Text { get; set; }

        /// <summary>
        /// The text is a resource key unless fromResources is false, which uses it literally.
        /// </summary>
        public LocalizedString(string text, bool fromResources = true)
        {
            Text = fromResources ? LocalizationBinder.GetText(text) : text;
        }
    }
}
