/*
 * Loads and serves the outfit tables: base data, upgrade costs with materials, and skills per
 * upgrade level. The instance is created lazily on a hidden GameObject that survives scene loads.
 * OnPreloadingResources reads three CSV files in a fixed order, because skill rows attach their
 * data to upgrade entries that must already exist. Lookups return null, or an empty SkillConf for
 * skills, when an id is unknown.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Script.Manager
{
    public class ClothesManager : MonoBehaviour
    {
        private static ClothesManager _instance = null;

        public Dictionary<int, ClothesConf> ClothesConfs = new Dictionary<int, ClothesConf>();
        public Dictionary<int, ClothesUpConf> ClothesUpConfs = new Dictionary<int, ClothesUpConf>();
        public Dictionary<int, SkillConf> SkillConfs = new Dictionary<int, SkillConf>();

        public enum Clothes
        {
            Rabbit = 2001,
            Maid = 2002,
            Catwoman = 2003,
            Nurse = 2004,
            Police = 2005,
            Shaman = 2006
        }


        /// <summary>
        /// The first call creates the object; later calls return the same instance.
        /// </summary>
        public static ClothesManager GetInstance()
        {
            if (_instance == null)
            {
                var obj = new GameObject("clothesManagerObject");
                _instance = obj.AddComponent<ClothesManager>();
                DontDestroyOnLoad(obj);
                obj.hideFlags = HideFlags.HideInHierarchy;
            }
            return _instance;
        }


        public void OnPreloadingResources()
        {
            // InitSkillConf reads ClothesUpConfs, so InitClothesUpConf must run before it.
            InitClothesConf();
            InitClothesUpConf();
            InitSkillConf();
        }

        
        // 读取服装的基础信息
        private void InitClothesConf()
        {
            var fileReader = new CSVReader("Config/ClothesConf.csv");
            var count = fileReader.getRowCount();
            // Columns: 1 unlock level, 2 item index (the key), 4 description, 5 price;
            // Dictionary.Add throws on a repeated item index.
            for (var i = 0; i < count; i++)
            {
                var clothesConf = new ClothesConf();
                clothesConf.ItemIndex = fileReader.getInt(i, 2);
                clothesConf.Unlocklevel = fileReader.getInt(i, 1);
                clothesConf.Price = fileReader.getInt(i, 5);
                clothesConf.Desc = fileReader.getString(i, 4);
                ClothesConfs.Add(clothesConf.ItemIndex, clothesConf);
            }
        }

        // 读取服装1-7 级的进级配置信息
        private void InitClothesUpConf()
        {
            var fileReader = new CSVReader("Config/ClothesUpConf.csv");
            var count = fileReader.getRowCount();
            ClothesUpConf cuc = null;
            // A row with a nonzero first column starts an entry with its cost in column 2; the
            // zero rows after it add materials (item in column 1, count in column 2) to that
            // entry. Example: [3001, _, 500], [0, 1101, 2] gives entry 3001 costing 500 and
            // needing two of item 1101. Zero rows before any entry are skipped.
            for (var i = 0; i < count; i++)
            {
                var clothesUpId = fileReader.getInt(i, 0);
                if (clothesUpId != 0)
                {
                    var clothesUpConf = new ClothesUpConf();
                    clothesUpConf.ClothesUpId = clothesUpId;
                    cuc = clothesUpConf;
                    ClothesUpConfs.Add(clothesUpId, clothesUpConf);
                    clothesUpConf.CostMoney = fileReader.getInt(i, 2);
                }
                else
                {
                    if (cuc == null)
                    {
                        continue;
                    }
                    var itemIndex = fileReader.getInt(i, 1);
                    var itemCount = fileReader.getInt(i, 2);
                    cuc.ItemList.Add(new ClothesElement(itemIndex, itemCount));
                }
            }
        }

        /// <summary>
        /// 获取服装进级信息
        /// </summary>
        /// <param name="clothesId"></param>
        /// <returns></returns>
        public ClothesUpConf GetClothesUpConf(int clothesId)
        {
            if (!ClothesUpConfs.ContainsKey(clothesId))
            {
                return null;
            }
            return ClothesUpConfs[clothesId];
        }

        // 读取服装1-7 级的技能配置信息
        private void InitSkillConf()
        {
            var fileReader = new CSVReader("Config/SkillConf.csv");
            var count = fileReader.getRowCount();
            SkillConf skillConf = null;
            // A nonzero first column starts a new skill named by column 2, and that row and the
            // zero rows after it each link one level to the upgrade entry named in column 3.
            for (var i = 0; i < count; i++)
            {
                var skillIndex = fileReader.getInt(i, 0);
                var name = fileReader.getString(i, 2);
                if (skillIndex != 0)
                {
                    var newSkill = new SkillConf();
                    newSkill.SkillIndex = skillIndex;
                    skillConf = newSkill;
                    newSkill.SkillName = name;
                    SkillConfs.Add(skillIndex, newSkill);
                }
                if (skillConf == null)
                {
                    continue;
                }
                var index = fileReader.getInt(i, 3);
                // Levels are stored zero-based: column 1 value 1 becomes key 0, and a repeated
                // level in one skill throws in Add.
                var level = fileReader.getInt(i, 1) - 1;
                if (!ClothesUpConfs.ContainsKey(index))
                {
                    Debug.LogError("SkillConf Error:" + index);
                    // An unknown upgrade id stops loading, so every row after it is left unread.
                    return;
                }
                var cuc = ClothesUpConfs[index];
                skillConf.SkillUpConfs.Add(level, cuc);
                // Skill values are written onto the shared upgrade entry, so they can be read back
                // through GetClothesUpConf as well.
                cuc.SkillEnergy = fileReader.getInt(i, 4);
                cuc.SkillProperty = fileReader.getString(i, 5);
                cuc.SkillDesc = fileReader.getString(i, 6);

                cuc.NextSkillEnergy = fileReader.getInt(i, 8);
                cuc.NextSkillProperty = fileReader.getInt(i, 7);

            }
        }

        /// <summary>
        /// 获取服装技能配置
        /// </summary>
        /// <param name="skillIndex"></param>
        /// <returns></returns>
        public SkillConf GetSkillConf(int skillIndex)
        {
            if (SkillConfs.ContainsKey(skillIndex))
            {
                return SkillConfs[skillIndex];
            }
            // An unknown index gives a new empty config with no levels rather than null.
            return new SkillConf();
        }

        /// <summary>
        /// 获取服装基础配置
        /// </summary>
        /// <param name="itemIndex"></param>
        /// <returns></returns>
        public ClothesConf GetClothesConf(int itemIndex)
        {
            if (ClothesConfs.ContainsKey(itemIndex))
            {
                return ClothesConfs[itemIndex];
            }

            return null;
        }

        /// <summary>
        /// 播放衣服技能效果
        /// </summary>
        /// <param name="skillIndex"></param>
        public void PlayClothesSkill(int skillIndex)
        {

            // The skill index is cast directly, so SkillManager.SkillType has to use the same
            // numbers.
            SkillManager.GetInstance().PlayClothesSkill((SkillManager.SkillType)skillIndex);
        }
    }

    /// <summary>
    /// 服装等级基础配置
    /// </summary>
    public class ClothesConf
    {
        public int ItemIndex;
        public int Unlocklevel;
        public int Price;
        public string Desc;
        /// <summary>
        /// Not read from the CSV; starts at 1.
        /// </summary>
        public int ClothesLevel = 1;
    }

    /// <summary>
    /// 服装进阶配置
    /// </summary>
    public class ClothesUpConf
    {
        public int ClothesUpId;
        public int CostMoney;
        /// <summary>
        /// This field and the four below are filled by InitSkillConf and not from the upgrade file.
        /// </summary>
        public int SkillEnergy;
        public string SkillDesc;
        public string SkillProperty;
        public int NextSkillEnergy;
        public int NextSkillProperty;

        /// <summary>
        /// Materials in the same order as the rows in the upgrade file.
        /// </summary>
        public List<ClothesElement> ItemList = new List<ClothesElement>();
    }

    /// <summary>
    /// 进阶所需要的道具
    /// </summary>
    public class ClothesElement
    {
        public int ItemIndex;
        public int ItemCount;
        public ClothesElement(int itemIndex, int itemCount)
        {
            ItemIndex = itemIndex;
            ItemCount = itemCount;
        }
    }

    /// <summary>
    /// 服装技能配置
    /// </summary>
    public class SkillConf
    {
        public int SkillIndex;
        public string SkillName;
        /// <summary>
        /// Keyed by zero-based level, each value being the upgrade entry for that level.
        /// </summary>
        public Dictionary<int, ClothesUpConf> SkillUpConfs = new Dictionary<int, ClothesUpConf>();
    }
}
