/*
 * Lists the only language names LanguageController accepts; any other name falls back to English.
 */
using UnityEngine;

namespace Assets.Scripts.Main
{
    enum SupportedLanguage
    {
        English,
        French,
        German
    }
}
