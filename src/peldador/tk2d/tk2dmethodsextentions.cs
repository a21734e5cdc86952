/*
 * Adds size, bounds and scaled-tile-size helpers to tk2d tile maps. It also gives tk2d colour
 * effects a base that wraps every tk2dBaseSprite and tk2dTextMesh under the object in colour
 * containers.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using tk2dGen = peldador.Utils;
using peldador.Utils;
using peldador.Utils.LayerSystem;

namespace peldador.tk2d
{
    public static class Tk2dTileMapExtensions
    {
        public static Vector3 GetSize(this tk2dTileMap tileMap)
        {
            return tileMap.renderData.GetSize(true, true);
        }

        /// <summary>
        /// Treats the map's transform position as the centre of the first tile, so the lower-left
        /// corner is half a scaled tile below and to the left of it. Example: position (0,0,0), 1x1
        /// tiles at scale 1 and a size of (10,5,0) give the corner (-0.5,-0.5,0) and a centre of
        /// (4.5,2,0).
        /// </summary>
        public static Bounds GetBounds(this tk2dTileMap tileMap)
        {
            Vector3 mapSize = tileMap.GetSize();
            Vector3 scaledTileSize = tileMap.GetScaledTileSize();
            Vector3 mapLowBottom = new Vector3(tileMap.transform.position.x - scaledTileSize.x / 2, tileMap.transform.position.y - scaledTileSize.y / 2, tileMap.transform.position.z);
            return new Bounds(mapLowBottom + mapSize / 2, mapSize);
        }

        /// <summary>
        /// Multiplies each tile size component by the world lossyScale, so scaling from parents is
        /// included.
        /// </summary>
        public static Vector3 GetScaledTileSize(this tk2dTileMap tileMap)
        {
            tk2dTileMapData data = tileMap.data;
            Vector3 scaledTileSize = new Vector3(data.tileSize.x * tileMap.transform.lossyScale.x, data.tileSize.y * tileMap.transform.lossyScale.y, data.tileSize.z * tileMap.transform.lossyScale.z);
            return scaledTileSize;
        }
    }
}

namespace peldador.tk2d.TouchEffects
{
    public abstract class tk2dAbstractColorEffect : AbstractColorEffect
    {
        /// <summary>
        /// Builds new container arrays on each call, covering components on this object as well as
        /// its children.
        /// </summary>
        protected override IColorContainer[] GetSpriteContainers()
        {
            List<IColorContainer> spriteContainers = new List<IColorContainer>();
            foreach (tk2dBaseSprite sprite in this.GetComponentsInChildren<tk2dBaseSprite>())
            {
                spriteContainers.Add(new SpriteColorContainer(sprite));
            }
            return spriteContainers.ToArray();
        }

        protected override IColorContainer[] GetTextContainers()
        {
            List<IColorContainer> textMeshContainers = new List<IColorContainer>();
            foreach (tk2dTextMesh textMesh in this.GetComponentsInChildren<tk2dTextMesh>())
            {
                textMeshContainers.Add(new TextMeshColorContainer(textMesh));
            }
            return textMeshContainers.ToArray();
        }

    }
}
