// Stand-in for the game's server: the client's config tables (src/Assets/Config) as it reads them.
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace GameServerStandIn
{
    /// <summary>
    /// One table, its rows as the client's CSVReader splits them. A missing file is an empty table.
    /// </summary>
    public class Table
    {
        public readonly List<string[]> Rows;

        public Table(string path)
        {
            Rows = File.Exists(path) ? CSVReader.ReadRows(File.ReadAllText(path)) : new List<string[]>();
        }

        public string Str(int row, int col)
        {
            return col < Rows[row].Length ? Rows[row][col].Trim() : string.Empty;
        }

        public int Int(int row, int col)
        {
            string cell = Str(row, col);
            return cell.Length == 0 ? 0 : (int)float.Parse(cell, CultureInfo.InvariantCulture);
        }

        public float Float(int row, int col)
        {
            string cell = Str(row, col);
            return cell.Length == 0 ? 0 : float.Parse(cell, CultureInfo.InvariantCulture);
        }

        /// <summary>The first row whose column 0 holds key, or -1.</summary>
        public int Find(int key)
        {
            for (int i = 0; i < Rows.Count; i++)
            {
                if (Int(i, 0) == key)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// In a grouped table (a row with id in column 0, then rows with 0 continuing it), the row
        /// of that group whose column 1 holds level, or -1.
        /// </summary>
        public int FindLevel(int id, int level)
        {
            int row = Find(id);
            if (row < 0)
            {
                return -1;
            }
            for (int i = row; i < Rows.Count && (i == row || Int(i, 0) == 0); i++)
            {
                if (Int(i, 1) == level)
                {
                    return i;
                }
            }
            return -1;
        }
    }

    /// <summary>A cost from ClothesUpConf: rainbow coins plus materials (item id, count).</summary>
    public class Cost
    {
        public int Coin;
        public List<KeyValuePair<uint, int>> Items = new List<KeyValuePair<uint, int>>();
    }

    public class Tables
    {
        public Table Shop, Item, ClothesUp, Skill, Summon, Map, Exp, Unlock, Task, TaskRefresh,
            Achievement, DailyBouns, TimeBox, SuperDraw, CoinLayout, InstanceReward, Instance, Vip;

        public Tables(string dir)
        {
            Shop = new Table(Path.Combine(dir, "ShopConf.csv"));
            Item = new Table(Path.Combine(dir, "ItemConf.csv"));
            ClothesUp = new Table(Path.Combine(dir, "ClothesUpConf.csv"));
            Skill = new Table(Path.Combine(dir, "SkillConf.csv"));
            Summon = new Table(Path.Combine(dir, "SummonConf.csv"));
            Map = new Table(Path.Combine(dir, "MapConf.csv"));
            Exp = new Table(Path.Combine(dir, "ExpConf.csv"));
            Unlock = new Table(Path.Combine(dir, "UnlockConf.csv"));
            Task = new Table(Path.Combine(dir, "TaskConf.csv"));
            TaskRefresh = new Table(Path.Combine(dir, "TaskRefreshConf.csv"));
            Achievement = new Table(Path.Combine(dir, "Achievement.csv"));
            DailyBouns = new Table(Path.Combine(dir, "DailyBouns.csv"));
            TimeBox = new Table(Path.Combine(dir, "TimeBoxConf.csv"));
            SuperDraw = new Table(Path.Combine(dir, "SuperDrawConf.csv"));
            CoinLayout = new Table(Path.Combine(dir, "CoinLayout.csv"));
            InstanceReward = new Table(Path.Combine(dir, "InstanceReward.csv"));
            Instance = new Table(Path.Combine(dir, "InstanceConf.csv"));
            Vip = new Table(Path.Combine(dir, "VIPConf.csv"));
        }

        /// <summary>ExpConf column col for a player level, 0 when the level has no row.</summary>
        public int ExpValue(uint level, int col)
        {
            int row = Exp.Find((int)level);
            return row < 0 ? 0 : Exp.Int(row, col);
        }

        public int VipValue(uint level, int col)
        {
            int row = Vip.Find((int)level);
            return row < 0 ? 0 : Vip.Int(row, col);
        }

        /// <summary>
        /// The cost of reaching level (1-based) of a costume (SkillConf) or a pet (SummonConf),
        /// or null when that level does not exist.
        /// </summary>
        public Cost LevelCost(Table levels, uint id, int level)
        {
            int row = levels.FindLevel((int)id, level);
            if (row < 0)
            {
                return null;
            }
            int up = ClothesUp.Find(levels.Int(row, 3));
            if (up < 0)
            {
                return null;
            }
            Cost cost = new Cost();
            cost.Coin = ClothesUp.Int(up, 2);
            for (int i = up + 1; i < ClothesUp.Rows.Count && ClothesUp.Int(i, 0) == 0; i++)
            {
                cost.Items.Add(new KeyValuePair<uint, int>((uint)ClothesUp.Int(i, 1), ClothesUp.Int(i, 2)));
            }
            return cost;
        }

        /// <summary>Par values of a stage's starting coins (CoinLayout: row counts in 3-8).</summary>
        public List<uint> LayoutCoins(uint mapId)
        {
            List<uint> coins = new List<uint>();
            int row = CoinLayout.Find((int)mapId);
            if (row < 0)
            {
                return coins;
            }
            int count = 0;
            for (int col = 3; col <= 8; col++)
            {
                count += CoinLayout.Int(row, col);
            }
            for (int i = 0; i < count; i++)
            {
                coins.Add((uint)CoinLayout.Int(row, 9 + i));
            }
            return coins;
        }
    }
}
