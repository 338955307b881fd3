using System.Collections.Generic;
using UnityEngine;

namespace Wednesday.Localization
{
    // L'ordre compte : gameData.language est l'index de la langue
    public enum LANGUAGE
    {
        EN = 0,
        FR = 1,
        DE = 2,
        ES = 3,
        PT = 4,
        NONE = -1
    }

    // Table des textes : Resources/Localization (TSV), ligne d'en-tete "key EN FR DE ES PT",
    // puis une ligne par cle. Un "\n" ecrit dans une cellule devient un retour a la ligne.
    public static class Localization_Manager
    {
        const string tableName = "Localization";
        const int languageCount = 5;

        static Dictionary<string, string[]> table;

        public static string Get_Text(string key)
        {
            if (key == null)
            {
                return "";
            }

            if (table == null)
            {
                LoadTable();
            }

            string[] texts;
            if (!table.TryGetValue(key, out texts) && !table.TryGetValue(key.Trim(), out texts))
            {
                // pas une cle : texte non localise (chapitres sans localisation)
                return key;
            }

            int lang = GetCurrentLanguage();
            if (!string.IsNullOrEmpty(texts[lang]))
            {
                return texts[lang];
            }
            if (!string.IsNullOrEmpty(texts[(int)LANGUAGE.EN]))
            {
                return texts[(int)LANGUAGE.EN];
            }
            return key;
        }

        static int GetCurrentLanguage()
        {
            if (OptionMenu.Instance == null || OptionMenu.Instance.gameData == null)
            {
                return (int)LANGUAGE.EN;
            }

            int lang = OptionMenu.Instance.gameData.language;
            if (lang < 0 || lang >= languageCount)
            {
                return (int)LANGUAGE.EN;
            }
            return lang;
        }

        static void LoadTable()
        {
            table = new Dictionary<string, string[]>();

            TextAsset asset = Resources.Load<TextAsset>(tableName);
            if (asset == null)
            {
                Debug.LogError("Localization table not found: Resources/" + tableName);
                return;
            }

            string[] lines = asset.text.Split('\n');
            if (lines.Length == 0)
            {
                return;
            }

            // colonne de chaque langue, lue dans l'en-tete
            int[] columnOfLanguage = new int[languageCount];
            string[] header = lines[0].TrimEnd('\r').Split('\t');
            for (int lang = 0; lang < languageCount; lang++)
            {
                columnOfLanguage[lang] = -1;
                string langName = ((LANGUAGE)lang).ToString();
                for (int c = 1; c < header.Length; c++)
                {
                    if (header[c].Trim() == langName)
                    {
                        columnOfLanguage[lang] = c;
                    }
                }
            }

            for (int i = 1; i < lines.Length; i++)
            {
                string line = lines[i].TrimEnd('\r');
                if (line.Trim() == "")
                {
                    continue;
                }

                string[] cells = line.Split('\t');
                string key = cells[0].Trim();
                if (key == "")
                {
                    continue;
                }

                string[] texts = new string[languageCount];
                for (int lang = 0; lang < languageCount; lang++)
                {
                    int c = columnOfLanguage[lang];
                    texts[lang] = (c >= 0 && c < cells.Length) ? cells[c].Replace("\\n", "\n") : "";
                }

                if (table.ContainsKey(key))
                {
                    Debug.LogWarning("Localization key found twice, the first row is kept: " + key);
                    continue;
                }
                table.Add(key, texts);
            }
        }
    }
}
