/*
 * Tags a language value with the culture Name that CultureHelper matches and the DisplayName shown
 * to users.
 */
using System;

namespace Reactor.Common.Infrastructure.Attributes
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class GalbenixLanguageAttribute : Attribute
    {
        public string DisplayName { get; set; }

        public string Name { get; set; }

        public GalbenixLanguageAttribute(
            string name,
            string displayName)
        {
            Name = name;
            DisplayName = displayName;
        }
    }
}
