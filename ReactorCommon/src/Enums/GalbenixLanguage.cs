/*
 * Selectable languages. Each member's attribute pairs a two-letter ISO 639-1 code with the
 * language's own name. English is fixed at 0 and the rest follow in declaration order, so
 * reordering members changes their numeric values.
 */
using Reactor.Common.Infrastructure.Attributes;

namespace Reactor.Common.Enums
{
    public enum GalbenixLanguage
    {
        [GalbenixLanguage("en", "English")]
        English = 0,
        [GalbenixLanguage("ru", "Русский")]
        Russian,
        [GalbenixLanguage("de", "Deutsch")]
        German,
        [GalbenixLanguage("fr", "Français")]
        France,
        [GalbenixLanguage("es", "Español")]
        Spanish,
        [GalbenixLanguage("it", "Italiano")]
        Italian,
        [GalbenixLanguage("nl", "Nederlands")]
        Nederlands,
        [GalbenixLanguage("pl", "Polski")]
        Polish,
        [GalbenixLanguage("tr", "Türkce")]
        Turkish,
        [GalbenixLanguage("ja", "日本語")]
        Japanese,
        [GalbenixLanguage("zh", "中文")]
        Chinese,
        [GalbenixLanguage("ko", "한국어")]
        Korean,
    }
}
