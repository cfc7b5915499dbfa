/*
 * Skins the scene once at startup for the current map. It takes the map index from MapManager,
 * turns it into a slot, and puts that slot's texture from each list onto the scene, roller and
 * three balloon materials. It then sets the balloon edge colors from the map's config.
 */
using UnityEngine;
using Assets.Script.Manager;

namespace Assets.Script.Instance
{
    public class InstanceSkin : MonoBehaviour
    {
        private void Start()
        {
            int iMapIndex = MapManager.GetInstance().GetMapIndex();

            MapConf conf = MapManager.GetInstance().GetMapConf(iMapIndex);

            int iMapType = 0;

            // Map 101 gives slot 0, 102 gives 1 and 103 gives 2. Any other index keeps slot 0.
            switch (iMapIndex)
            {
                case 101:
                    iMapType = 0;
                    break;
                case 102:
                    iMapType = 1;
                    break;
                case 103:
                    iMapType = 2;
                    break;

            }

            // Each texture array needs at least slot+1 entries. For map 103, that means index 2.
            RollerMaterial.mainTexture = RollerTextureList[iMapType];
            SceneMaterial.mainTexture = SceneTextureList[iMapType];
            BalloonAMaterial.mainTexture = BalloonAList[iMapType];
            BalloonBMaterial.mainTexture = BalloonBList[iMapType];
            BalloonCMaterial.mainTexture = BalloonCList[iMapType];

            // Colors come from the config for the real map index, so an unlisted map keeps its own
            // colors with slot-0 textures.
            BalloonAMaterial.SetColor("_EdgeColor", conf.Balloon1Color);
            BalloonBMaterial.SetColor("_EdgeColor", conf.Balloon2Color);
            BalloonCMaterial.SetColor("_EdgeColor", conf.Balloon3Color);

        }

        public Material SceneMaterial;
        public Texture[] SceneTextureList;

        public Material BalloonAMaterial;
        public Material BalloonBMaterial;
        public Material BalloonCMaterial;
        public Texture[] BalloonAList;
        public Texture[] BalloonBList;
        public Texture[] BalloonCList;

        public Material RollerMaterial;
        public Texture[] RollerTextureList;
    }
}
