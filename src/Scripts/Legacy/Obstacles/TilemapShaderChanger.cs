using UnityEngine;
using peldador.Utils;

/// <summary>
/// Sets the play shader on the tilemap's render objects at start and restores the editor shader on quit.
/// </summary>
public class TilemapShaderChanger : MonoBehaviour {

    private readonly string TILEMAP_PLAY_SHADER_PATH = "tk2d/BlendVertexColor";
    private readonly string TILEMAP_EDITOR_SHADER_PATH = "Unlit/Transparent Cutout Mod";

    void Start() {
        SetShader(TILEMAP_PLAY_SHADER_PATH);
    }

    /// <summary>
    /// Shared material changes made in play mode persist in the editor, so the editor shader is put
    /// back on quit.
    /// </summary>
    void OnApplicationQuit() {
        SetShader(TILEMAP_EDITOR_SHADER_PATH);
    }

    private void SetShader(string shaderPath) {
        tk2dTileMap tilemap = GetComponent<tk2dTileMap>();

        // Does nothing without a tk2dTileMap on this object.
        if (tilemap != null) {
            GameObject renderObject = tilemap.renderData;
            // Shader.Find returns null if the shader is not found or not included in the build.
            Shader shader = Shader.Find(shaderPath);

            renderObject.GetComponentsInChildren<Renderer>().ForEach(renderer => renderer.sharedMaterial.shader = shader);
            // Every nested render child is moved onto this object's layer.
            renderObject.transform.GetChildrenRecursively().ForEach(child => child.gameObject.layer = gameObject.layer);
        }
    }
}
