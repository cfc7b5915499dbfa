/*
 * Skins the scene at startup for the current map. It picks the ground texture and three balloon
 * textures by position in the inspector arrays, then sets each balloon material's edge colour from
 * the map config.
 */
using UnityEngine;
using Assets.Script.Manager;

namespace Assets.Script.Control
{
    /// <summary>
    /// 流泪坑地图纹理
    /// </summary>
    public class SceneTexture : MonoBehaviour
    {
        public Material SceneMaterial;
        public Texture[] SceneTextureList;

        public Material Balloon_a_Material;
        public Material Balloon_b_Material;
        public Material Balloon_c_Material;

        public Texture[] Balloon_a_List;
        public Texture[] Balloon_b_List;
        public Texture[] Balloon_c_List;

        void Start()
        {
            int mapIndex = MapManager.GetInstance().GetMapIndex();
            MapConf conf = MapManager.GetInstance().GetMapConf(mapIndex);
            // Map indices start at 1, so map 3 uses element 2 of every list. Each array therefore
            // needs an entry for every map, in the same order.
            int mapIndexArrayIndex = mapIndex - 1;


            Texture texture = SceneTextureList[mapIndexArrayIndex];
            SceneMaterial.mainTexture = texture;

            //炮弹Texture
            Balloon_a_Material.mainTexture = Balloon_a_List[mapIndexArrayIndex];
            Balloon_b_Material.mainTexture = Balloon_b_List[mapIndexArrayIndex];
            Balloon_c_Material.mainTexture = Balloon_c_List[mapIndexArrayIndex];

            Balloon_a_Material.SetColor("_EdgeColor", conf.Balloon1Color);
            Balloon_b_Material.SetColor("_EdgeColor", conf.Balloon2Color);
            Balloon_c_Material.SetColor("_EdgeColor", conf.Balloon3Color);
        }
    }
}
