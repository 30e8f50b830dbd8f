/*
 * Swaps the application's language strings by replacing the first merged resource dictionary with
 * one loaded from the given file URI. FindResource calls such as those for "axis" or "Offline"
 * then see the new text.
 */
using System;
using System.Windows;

namespace MDDIDOSettingPage.ViewModel
{
    /*****
     * 功能描述           : 多语
     *****/
    class LanguageHelper
    {

        // Load language resource file
        public static void LoadLanguageFile(string languagefileName)
        {
            // In the designer no Application exists; constructing one makes Application.Current
            // non-null for the lines below.
            if (Application.Current == null)
            {
                // designing
                new Application();
            }

            if (Application.Current.Resources.MergedDictionaries.Count == 0)
            {
                Application.Current.Resources.MergedDictionaries.Add(
                new ResourceDictionary { Source = new Uri(languagefileName, UriKind.RelativeOrAbsolute) });
            }
            else
            {
                // Only slot 0 is replaced; other merged dictionaries stay in place.
                Application.Current.Resources.MergedDictionaries[0] =
                new ResourceDictionary { Source = new Uri(languagefileName, UriKind.RelativeOrAbsolute) };
            }
        }

    }
}
