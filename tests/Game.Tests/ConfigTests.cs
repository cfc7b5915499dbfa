/*
 * Loads the game's real configuration tables through the resource and scene managers, then checks
 * that the lookups the code makes return the expected rows, including quoted cells and rows that
 * continue the row above.
 */
using System.IO;
using Assets.Script.Manager;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ConfigTests
    {
        // Loads the bundle as Load does, a frame at a time, then lets the managers read the tables.
        private static void Preload()
        {
            EngineHost.DataPath = Host.FindSrc();
            // A temp folder for persistent data keeps the run apart from any saved game, and Reset
            // clears the host before the load starts.
            EngineHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-config");
            EngineHost.Reset();
            SceneManager.GetInstance().StartCoroutine(ResourceManager.LoadAssetBundle());
            // The cap of 10000 steps ends the loop if progress never reaches 1, so the asserts
            // fail rather than the test hanging.
            for (int i = 0; i < 10000 && ResourceManager.GetProgress() < 1; i++)
            {
                EngineHost.Step();
            }
            SceneManager.GetInstance().OnPreloadingResources();
        }

        [Fact]
        public void TablesAnswerTheLookupsOfTheCode()
        {
            Preload();

            Assert.Equal("Achievement reached: {0}", UIManager.GetInstance().GetTipsConf(1039).EnText);
            // A quoted cell keeps its comma.
            Assert.Equal("The server is busy, please try again later", UIManager.GetInstance().GetTipsConf(1033).EnText);
            Assert.Equal(17, MapManager.LevelCount);
            MapConf map = MapManager.GetInstance().GetMapConf(5);
            Assert.Equal(1, map.GameMode);
            Assert.Equal(CoinManager.CoinType.ParValue2, map.CoinType);
            Assert.Equal(1000u, PlayerManager.GetInstance().GetExpConf(10).ExpCount);
            ShopConf shop = PlayerManager.GetInstance().GetShopConf(3);
            Assert.Equal(9.99f, shop.Price);
            Assert.Equal(1300, shop.ItemCount);
            // Shop id 14 has no row, and its lookup gives null rather than throwing.
            Assert.Null(PlayerManager.GetInstance().GetShopConf(14));
        }

        [Fact]
        public void RowsWithAnEmptyFirstCellContinueTheRowAbove()
        {
            Preload();

            SkillConf rabbit = ClothesManager.GetInstance().GetSkillConf(2001);
            // Seven up levels, the first of them the unlock, which asks four materials starting at
            // 6011.
            Assert.Equal(7, rabbit.SkillUpConfs.Count);
            ClothesUpConf unlock = rabbit.SkillUpConfs[0];
            Assert.Equal(4, unlock.ItemList.Count);
            Assert.Equal(6011, unlock.ItemList[0].ItemIndex);
            Assert.Equal(5, SummonManager.GetInstance().GetSummonConf(9002).SummonUpConfs.Count);
        }
    }
}
