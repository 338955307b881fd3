using System;
using System.Collections.Generic;
using UnityEngine;

namespace Wednesday.Localization
{
    // L'ordre compte : gameData.language est l'index de la langue
    public enum LANGUAGE
    {
        EN,
        FR,
        DE,
        ES,
        PT,
        NONE = -1
    }

    // Table des textes : Resources/Localization (TSV), ligne d'en-tete "key EN FR DE ES PT",
    // puis une ligne par cle. Un "\n" ecrit dans une cellule devient un retour a la ligne.
    public static class Localization_Manager
    {
        static Dictionary<string, string[]> table;

        public static string Get_Text(string key)
        {
            if (table == null)
            {
                LoadTable();
            }

            string[] cells;
            if (!table.TryGetValue(key, out cells))
            {
                // pas une cle : texte non localise (chapitres sans localisation)
                return key;
            }
            // la langue choisie, sinon l'anglais
            int column = OptionMenu.Instance.gameData.language + 1;
            if (column < cells.Length && cells[column] != "")
            {
                return cells[column];
            }
            return cells[1];
        }

        static void LoadTable()
        {
            table = new Dictionary<string, string[]>();
            string[] lines = Resources.Load<TextAsset>("Localization").text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 1; i < lines.Length; i++)
            {
                string[] cells = lines[i].Replace("\\n", "\n").Split('\t');
                table.Add(cells[0], cells);
            }
        }
    }
}
