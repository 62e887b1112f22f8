/*
 * Looks up a localized string by id in the language config table, taking the Chinese, Vietnamese
 * or English column from MainUI.language; any other language gets English.
 */
using UnityEngine;
public static class LanguageManger
{
    public static string OnLanguageChage(int id)
    {
        if (MainUI.language == SystemLanguage.Chinese || MainUI.language == SystemLanguage.ChineseSimplified || MainUI.language == SystemLanguage.ChineseTraditional)
        {
            return InitData.cfg_languageBase_list[id].Chinese;
        }
        else if (MainUI.language == SystemLanguage.Vietnamese)
        {
            return InitData.cfg_languageBase_list[id].Vietnamese;
        }
        else
        {
            return InitData.cfg_languageBase_list[id].English;
        }
    }
}
