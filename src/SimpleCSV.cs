using System.Collections.Generic;
using System.IO;
using System.Text;

// Lecture d'un fichier CSV : une liste de lignes, chacune la liste de ses champs (la ligne 0 est l'en-tête)
public static class SimpleCSV
{
    #region Lecture
    // Les champs entre guillemets peuvent contenir le séparateur, des sauts de ligne et des guillemets doublés ;
    // les lignes vides sont ignorées
    public static List<List<string>> ParseFile(string pPath, char pSeparator)
    {
        string lText = File.ReadAllText(pPath, Encoding.UTF8);
        List<List<string>> lTable = new List<List<string>>();
        List<string> lRow = new List<string>();
        StringBuilder lField = new StringBuilder();
        bool lInQuotes = false;

        for (int i = 0; i < lText.Length; i++)
        {
            char c = lText[i];
            if (lInQuotes)
            {
                if (c != '"')
                {
                    lField.Append(c);
                }
                else if (i + 1 < lText.Length && lText[i + 1] == '"')
                {
                    lField.Append('"');
                    i++;
                }
                else
                {
                    lInQuotes = false;
                }
            }
            else if (c == '"')
            {
                lInQuotes = true;
            }
            else if (c == pSeparator)
            {
                lRow.Add(lField.ToString());
                lField.Clear();
            }
            else if (c == '\n' || c == '\r')
            {
                EndRow(lTable, ref lRow, lField);
            }
            else
            {
                lField.Append(c);
            }
        }
        EndRow(lTable, ref lRow, lField);

        return lTable;
    }

    static void EndRow(List<List<string>> pTable, ref List<string> pRow, StringBuilder pField)
    {
        pRow.Add(pField.ToString());
        pField.Clear();
        if (pRow.Count > 1 || pRow[0].Length > 0)
        {
            pTable.Add(pRow);
        }
        pRow = new List<string>();
    }
    #endregion
}
