// Stand-in for tk2d 2D Toolkit's sprites, text meshes, fonts, tile maps and UI items: keeps what code sets; no rendering.
using System;
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour { }

public class tk2dBaseSprite : MonoBehaviour
{
    public Color color = Color.white;
    public Vector3 scale = Vector3.one;
    public int spriteId;
    // Stand-in's own: the name last given to SetSprite.
    public string spriteName;

    public void SetSprite(string name) { spriteName = name; }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dSlicedSprite : tk2dBaseSprite
{
    public Vector2 dimensions;
}

public class tk2dFontData : MonoBehaviour { }

public class tk2dFont : MonoBehaviour
{
    public tk2dFontData data;
}

public class tk2dTextMesh : MonoBehaviour
{
    public string text = "";
    public Color color = Color.white;
    public tk2dFontData font;
    public Vector3 scale = Vector3.one;
    public float LineSpacing;
    public int maxChars = 16;

    public void Commit() { }

    // Stand-in's estimate: a character is half a line wide, a line is one unit high, times the mesh's scale.
    public Bounds GetEstimatedMeshBoundsForString(string str)
    {
        string[] lines = str.Split('\n');
        int longest = 0;
        foreach (string line in lines) longest = Math.Max(longest, line.Length);
        Vector3 size = new Vector3(longest * 0.5f * scale.x, lines.Length * scale.y, 0f);
        return new Bounds(new Vector3(size.x / 2f, -size.y / 2f, 0f), size);
    }
}

public class tk2dTileMapData : ScriptableObject
{
    public Vector3 tileSize = Vector3.one;
    // Stand-in's own: the info of each tile id (index = tile id); set by the host or the prefab.
    public tk2dRuntime.TileMap.TileInfo[] tileInfo = new tk2dRuntime.TileMap.TileInfo[0];
}

public class tk2dTileMap : MonoBehaviour
{
    public GameObject renderData;
    public tk2dTileMapData data;
    readonly Dictionary<(int, int, int), int> tiles = new Dictionary<(int, int, int), int>();

    // Stand-in's own: the host places tiles; tile (0,0) is centred on the map's origin, tileId -1 clears.
    public void SetTile(int x, int y, int layer, int tileId)
    {
        if (tileId < 0) tiles.Remove((x, y, layer)); else tiles[(x, y, layer)] = tileId;
    }

    public int GetTileIdAtPosition(Vector3 position, int layer)
    {
        Vector3 size = data != null ? data.tileSize : Vector3.one;
        Vector3 local = transform.InverseTransformPoint(position);
        int x = Mathf.FloorToInt(local.x / size.x + 0.5f), y = Mathf.FloorToInt(local.y / size.y + 0.5f);
        return tiles.TryGetValue((x, y, layer), out int id) ? id : -1;
    }

    public tk2dRuntime.TileMap.TileInfo GetTileInfoForTileId(int tileId)
    {
        if (data == null || data.tileInfo == null || tileId < 0 || tileId >= data.tileInfo.Length) return null;
        return data.tileInfo[tileId];
    }
}

public class tk2dUIItem : MonoBehaviour
{
    public event Action OnDown;
    public event Action OnUp;

    // Stand-in's own: the host presses and releases the item, as a touch would.
    public void Press() { OnDown?.Invoke(); }
    public void Release() { OnUp?.Invoke(); }
}

namespace tk2dRuntime
{
    // A class, so that `TileMap.TileInfo` resolves through `using tk2dRuntime;`.
    public static class TileMap
    {
        [Serializable]
        public class TileInfo
        {
            public int intVal;
        }
    }
}
