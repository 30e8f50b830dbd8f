/*
 * Keeps the language resource dictionary of the WPF application and looks strings up in it, with a
 * fallback text.
 */
using System;
using System.Windows;

namespace ParameterMarcoPage.ViewModel
{
    class LanguageHelper
    {
        public static void LoadLanguageFile(string languagefileName)
        {
            // Creating an Application sets Application.Current, so the resources exist even when
            // no WPF application is running.
            if (System.Windows.Application.Current == null)
            {
                new System.Windows.Application();
            }

            // The language file always sits at index 0 of MergedDictionaries: the first load adds
            // it, and later loads replace it rather than add another.
            if (System.Windows.Application.Current.Resources.MergedDictionaries.Count == 0)
            {
                System.Windows.Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary()
                {
                    Source = new Uri(languagefileName, UriKind.RelativeOrAbsolute)
                });
            }
            else
                System.Windows.Application.Current.Resources.MergedDictionaries[0] = new ResourceDictionary()
                {
                    Source = new Uri(languagefileName, UriKind.RelativeOrAbsolute)
                };

        }

        public static string GetStringResource(string key, string defStr = "")
        {
            if (System.Windows.Application.Current == null)
            {
                return defStr;
            }
            // The first merged dictionary holding the key wins; a value that is not a string gives
            // null, not defStr.
            foreach (ResourceDictionary rd in System.Windows.Application.Current.Resources.MergedDictionaries)
            {
                if (rd.Contains(key))
                {
                    return rd[key] as string;
                }
            }
            return defStr;
        }
    }
}
