using System;

namespace Reactor.Common.Infrastructure.Attributes
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class LocalizedString : Attribute
    {
        public string Text { get; set; }

        /// <summary>
        /// With fromResources false the text is used literally; otherwise it is a resource key.
        /// </summary>
        public LocalizedString(string text, bool fromResources = false)
        {
            Text = fromResources ? LocalizationBinder.GetText(text) : text;
        }
    }
}
