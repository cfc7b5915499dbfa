/*
 * Stores a renderer's lightmap index and scale-offset in hidden serialized fields through
 * SaveSettings, and writes them back to the renderer on Start.
 */
using UnityEngine;

public class MeshLightmapSetting : MonoBehaviour {
    [HideInInspector]
    public int lightmapIndex;
    [HideInInspector]
    public Vector4 lightmapScaleOffset;

    public void SaveSettings() {
        Renderer renderer = GetComponent<Renderer>();
        lightmapIndex = renderer.lightmapIndex;
        lightmapScaleOffset = renderer.lightmapScaleOffset;
    }

    public void LoadSettings() {
        Renderer renderer = GetComponent<Renderer>();
        renderer.lightmapIndex = lightmapIndex;
        renderer.lightmapScaleOffset = lightmapScaleOffset;
    }

    void Start() {
        LoadSettings();

        // In play mode the component then removes itself; in the editor it stays.
        if (Application.isPlaying) {
            Destroy(this);
        }
    }
}
