using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// One config table (Config/Name.csv) read from the loaded asset bundle. The first line names the
/// columns and is dropped, so row 0 is the first data row; blank lines are dropped too. A missing
/// or empty cell reads as 0 or "".
/// </summary>
public class CSVReader
{
    private List<string[]> _rows;

    public CSVReader(string path)
    {
        _rows = ReadRows(((TextAsset)ResourceManager.loadAsset(path)).text);
    }

    // The rows of a table's text; the server stand-in reads its files through this too.
    public static List<string[]> ReadRows(string text)
    {
        List<string[]> rows = new List<string[]>();
        bool header = true;
        foreach (string line in text.Split('\n'))
        {
            if (line.Trim().Length == 0)
            {
                continue;
            }
            if (header)
            {
                header = false;
                continue;
            }
            rows.Add(SplitLine(line.TrimEnd('\r')));
        }
        return rows;
    }

    public int getRowCount()
    {
        return _rows.Count;
    }

    public int getInt(int row, int col)
    {
        string cell = getString(row, col);
        return cell.Length == 0 ? 0 : int.Parse(cell, CultureInfo.InvariantCulture);
    }

    public float getFloat(int row, int col)
    {
        string cell = getString(row, col);
        return cell.Length == 0 ? 0 : float.Parse(cell, CultureInfo.InvariantCulture);
    }

    public string getString(int row, int col)
    {
        string[] cells = _rows[row];
        return col < cells.Length ? cells[col] : string.Empty;
    }

    // Commas split cells; a quoted cell may hold commas, and "" inside it is one quote.
    private static string[] SplitLine(string line)
    {
        List<string> cells = new List<string>();
        StringBuilder cell = new StringBuilder();
        bool quoted = false;
        for (int i = 0; i < line.Length; i++)
        {
            char c = line[i];
            if (quoted)
            {
                if (c != '"')
                {
                    cell.Append(c);
                }
                else if (i + 1 < line.Length && line[i + 1] == '"')
                {
                    cell.Append('"');
                    i++;
                }
                else
                {
                    quoted = false;
                }
            }
            else if (c == '"')
            {
                quoted = true;
            }
            else if (c == ',')
            {
                cells.Add(cell.ToString());
                cell.Clear();
            }
            else
            {
                cell.Append(c);
            }
        }
        cells.Add(cell.ToString());
        return cells.ToArray();
    }
}
